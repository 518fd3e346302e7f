using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The player's items and money: the bag and the chest, the shop, missions, the reward ad and rewards.</summary>
public class ItemTests : Fresh
{
    // ---- the bag ----

    [Fact]
    public void BagListsPickedItemsEquipsEatsRemovesAndKeepsThemForTheNextRun()
    {
        Play();
        GDataClassScript data = GDataClassScript.Instance;
        string helmet = data.addItem("lgr18x0");
        data.addItem("lgr19x0", null, null, null, 3);
        data.addItem("lgrGun_e");
        Assert.Contains("Count: 3", More("click ButtonItemBag", "show"));
        GameObject bag = GameObject.Find("Bag");
        Assert.Equal(new[] { "lgr18x0", "lgr19x0", "lgrGun_e" }, Listed(bag));

        Press(bag, "lgr18x0");
        More("click BagUseButton");
        PlayerScript player = GameObject.Find("Player").GetComponent<PlayerScript>();
        Assert.Equal(helmet, player.m_itemH);
        Assert.Equal(new[] { "lgr19x0", "lgrGun_e" }, Listed(bag));

        Press(bag, "lgr19x0");
        string eaten = More("click BagUseButton", "show");
        Assert.Contains("HPText: 8/10", eaten);
        Assert.Contains("Count: 2", eaten);

        Press(GameObject.Find("BagTypeBar"), 1); // the Equip tab: the gun is the second entry of the bag
        Assert.Equal(new[] { "lgrGun_e" }, Listed(bag));
        Press(bag, "lgrGun_e");
        More("click BagRemoveButton", "click BagCloseButton");
        Assert.Null(GameObject.Find("Bag"));

        Reach("SavePoint");
        More("click ButtonA");
        Play();
        player = GameObject.Find("Player").GetComponent<PlayerScript>();
        Assert.Equal(helmet, player.m_itemH);
        More("click ButtonItemBag");
        bag = GameObject.Find("Bag");
        Assert.Equal(new[] { "lgr19x0" }, Listed(bag));
        Assert.Equal("2", GDataClassScript.Instance.getItemInfoByLid("lgr19x0")["count"]);

        Press(GameObject.Find("UIBagDlgH(Clone)"), 10000);
        Assert.Contains("BagUseButtonText: Remove", More("show"));
        More("click BagUseButton");
        Assert.Equal("", player.m_itemH);
        Assert.Equal(new[] { "lgr19x0", "lgr18x0" }, Listed(bag));
    }

    [Fact]
    public void NextMapInTheSameRunLoadsTheSavedBagWithoutDoublingIt()
    {
        Play();
        GDataClassScript.Instance.addItem("lgr19x0", null, null, null, 3);
        Reach("SavePoint");
        More("click ButtonA");
        GDataClassScript.Instance.loadScene("maptest");
        More("wait 30");
        Spawn();
        Assert.Equal(3, GDataClassScript.Instance.getItemCount("lgr19x0"));
    }

    [Fact]
    public void ChestKeepsItsItemWhenTheBagIsFull()
    {
        Play();
        GDataClassScript data = GDataClassScript.Instance;
        data.addItem("lgr18x0");
        OpenChest();
        Press(GameObject.Find("Bag"), "lgr18x0");
        More("click StoreToStoreButton");
        data.addItem("lgr19x0", null, null, null, 120);
        Press(GameObject.Find("Store"), "lgr18x0");
        Assert.Contains("NoteText: Your bag is full", More("click StoreToBagButton", "show"));
        Assert.Equal(new[] { "lgr18x0" }, Listed(GameObject.Find("Store")));
        Assert.Equal(12, data.m_sceneItemList.Count);
    }

    [Fact]
    public void MakerListMakesTheSelectedItemFromBagWoodOnlyWhenThereIsEnough()
    {
        AutoMapShowScript map = Play();
        GDataClassScript data = GDataClassScript.Instance;
        data.addItem("lgrwood", null, null, null, 3);
        map.onButtonItemBuild();
        Assert.Contains("Name: Crystal worker", More("show"));
        GameObject makers = GameObject.Find("ItemList");

        Press(makers, 3);
        string refused = More("click ItemGetButton", "click BuyOkButton", "show");
        Assert.Contains("资源不够", refused);
        Assert.Equal(3, data.getItemCount("lgrwood"));
        Assert.Equal(0, data.getItemCount("lgrcrystalWorker"));

        Press(makers, 0);
        More("click BuyCancelButton", "click ItemGetButton", "click BuyOkButton");
        Assert.Equal(1, data.getItemCount("lgrwood"));
        Assert.Equal(1, data.getItemCount("lgrswordTorchA"));
        Assert.Null(GameObject.Find("ItemList"));
    }

    // ---- the shop ----

    [Fact]
    public void ShopSellsTheSelectedGunForGemsIntoTheBag()
    {
        Play();
        Reach("GunShop");
        string listed = More("click ButtonA", "show");
        Assert.Contains("Title: Laser gun", listed);
        Assert.Contains("Title: 100个宝石", listed);

        string bought = More("click ShopBuyButton", "show");
        Assert.Contains("ShopGemsText: 399", bought);
        Assert.Contains("GemsText: 399", bought);
        Assert.Contains("Bought: Bought", bought);
        Assert.Equal(1, GDataClassScript.Instance.getItemCount("lgrGun_e"));
    }

    [Theory]
    [InlineData(1, 400, 0, "Not enough coins")]
    [InlineData(0, 0, 0, "Not enough gems")]
    [InlineData(0, 400, 120, "Your bag is full")]
    public void ShopRefusesWhatTheMoneyOrTheBagDoesNotCover(int row, int gems, int bread, string note)
    {
        AutoMapShowScript map = Play();
        GDataClassScript data = GDataClassScript.Instance;
        data.m_gemsCount = gems;
        if (bread > 0) data.addItem("lgr19x0", null, null, null, bread);
        map.onShowGunShop();
        Press(GameObject.Find("ShopList"), row);
        Assert.Contains("NoteText: " + note, More("click ShopBuyButton", "show"));
        Assert.Equal(0, data.getItemCount("lgrGun_e") + data.getItemCount("lgrGun_g"));
        Assert.Equal(gems, data.m_gemsCount);
        Assert.Equal(0, data.m_coinsCount);
    }

    [Fact]
    public void GemsBoughtInTheStoreComeOnlyWhenPaid()
    {
        AutoMapShowScript map = Play();
        map.onShowGunShop();
        string unpaid = More("click ShopBuyGemsButton", "show");
        Assert.Contains("Title: 10个宝石", unpaid);
        GameObject gemsShop = GameObject.Find("ShopDlg(Clone)").transform.Find("ShopDlg(Clone)").gameObject;
        Press(gemsShop, 1);
        Assert.Equal(400, GDataClassScript.Instance.m_gemsCount);
        try
        {
            UnityEngine.Purchasing.StandInStore.TestPays = true;
            Press(gemsShop, 1);
        }
        finally { UnityEngine.Purchasing.StandInStore.TestPays = false; }
        Assert.Equal(500, GDataClassScript.Instance.m_gemsCount);
        Assert.Equal("500", PlayerPrefs.GetString("gems"));
        Press(gemsShop, 0);
        Assert.Equal(505, GDataClassScript.Instance.m_gemsCount);
    }

    // ---- missions ----

    // ---- the reward ad and rewards ----

    [Fact]
    public void RewardAdOnTheTitleGivesFiveGemsThatTheNextRunsGameStillHas()
    {
        Assert.Contains("GemsText: 405", Run("wait 30", "click RewardButton", "show"));
        Play();
        Assert.Equal(405, GDataClassScript.Instance.m_gemsCount);
    }

    [Fact]
    public void DroppedRewardGoesIntoTheBagAndCountsForItsMission()
    {
        Play();
        MissionScript.addMisson("get", "Find bread", "Find bread", "getBread", "lgr19x0", 2, "gems", 5);
        GameObject box = new GameObject("Box");
        GetRewardScript drop = box.AddComponent<GetRewardScript>();
        drop.m_rewardLid = "lgr19x0";
        drop.m_rewardRate = 1;
        drop.m_useThemeIndex = false;
        drop.GetReward();
        RewardCommonScript dropped = Object.FindObjectsOfType<RewardCommonScript>().Single(r => r.m_index == "lgr19x0");
        Engine.Handle(() => GameObject.Find("Player").GetComponent<PlayerScript>().getReward(dropped.gameObject));
        string shown = More("show");
        Assert.Equal(1, GDataClassScript.Instance.getItemCount("lgr19x0"));
        Assert.Contains("ProgressText: 1 / 2", shown);
    }

    [Fact]
    public void RewardBoxPaysTheRunsCoinsAndAGemAndReportsThem()
    {
        AutoMapShowScript map = Play();
        map.gotoGameMode();
        ResManagerScript res = map.GetComponent<ResManagerScript>();
        PlayerScript player = GameObject.Find("Player").GetComponent<PlayerScript>();
        foreach (string lid in new[] { "blueCoin", "blueCoin", "blueRewardBox" })
        {
            GameObject tile = res.makeObjectByLid(lid);
            tile.SetActive(true);
            Engine.Handle(() => player.getReward(tile));
        }
        string report = More("wait 60", "show");
        Assert.Equal(3, GDataClassScript.Instance.m_coinsCount);
        Assert.Equal(401, GDataClassScript.Instance.m_gemsCount);
        Assert.True(map.m_gameModeSucceedUI.activeSelf);
        Assert.Contains("Text: 3\nText: 1", report);
    }

    [Fact]
    public void UploadedRewardIsKeptForTheOtherPlayer()
    {
        Run("wait 30");
        Engine.Handle(() => GDataClassScript.Instance.uploadReward("Player2", "coins", 3));
        More("wait 2");
        LeanCloud.AVObject row = new LeanCloud.AVQuery<LeanCloud.AVObject>("RewardList").FindAsync().Result.Single();
        Assert.Equal("Player2", row.Get<string>("userid"));
        Assert.Equal("Player1", row.Get<string>("otherUserid"));
        Assert.Equal(3L, row.Get<long>("count"));
    }

    // ---- helpers ----

    /// <summary>
    /// The map scene in play, as a user reaches it (the map list, a new map, its test play), with the
    /// player made from the theme's player tile as onButtonOutToShip makes it.
    /// </summary>
    static AutoMapShowScript Play()
    {
        Run("wait 30", "click MapButton", "wait 5", "click NewMapButton", "wait 30");
        return Spawn();
    }

    static AutoMapShowScript Spawn()
    {
        AutoMapShowScript map = GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>();
        ResManagerScript res = map.GetComponent<ResManagerScript>();
        GameObject player = res.makeObjectByLid(res.getLidByTheme(map.m_mapTheme, "player", map.m_mapColor));
        player.name = "Player";
        player.SetActive(true);
        map.gotoTestMode();
        More("wait 2");
        return map;
    }

    /// <summary>Opens the chest of the map, as its StoreBoxScript does; the chest keeps its items under its itemLid.</summary>
    static void OpenChest()
    {
        GameObject box = new GameObject("StoreBox");
        box.AddComponent<DrawableItemScript>().m_itemLid = "chest1";
        box.AddComponent<Animator>();
        box.AddComponent<StoreBoxScript>().onOpen();
        More("wait 2");
    }

    /// <summary>The player reaches a tile that waits for button A (a shop, a chest, a save point, a note), as its trigger tells.</summary>
    static GameObject Reach(string type)
    {
        GameObject tile = new GameObject(type);
        RewardCommonScript reward = tile.AddComponent<RewardCommonScript>();
        reward.m_category = "sceneReward";
        reward.m_type = type;
        GameObject.Find("Player").GetComponent<PlayerScript>().getReward(tile);
        return tile;
    }

    /// <summary>More commands in the same run.</summary>
    static string More(params string[] commands)
    {
        StringWriter printed = new StringWriter();
        Player.Output = printed;
        foreach (string command in commands) Player.Command(command);
        return printed.ToString();
    }

    /// <summary>The items that a bag grid shows, cell by cell (the missions that the mission list shows).</summary>
    static string[] Listed(GameObject bag)
    {
        return bag.GetComponentsInChildren<ButtonInfoScript>().Where(b => b.m_buttonIndex >= 0 && b.m_buttonIndex < 10000).OrderBy(b => b.m_buttonIndex).Select(b => b.m_buttonID).ToArray();
    }

    /// <summary>Presses the list cell of that index under a list (a bag grid, a shop, the missions), as the click command does.</summary>
    static void Press(GameObject list, int index)
    {
        Press(list.GetComponentsInChildren<TableViewCellClickScript>().First(c => c.GetComponent<ButtonInfoScript>().m_buttonIndex == index));
    }

    /// <summary>Presses the cell that shows that item.</summary>
    static void Press(GameObject list, string item)
    {
        Press(list.GetComponentsInChildren<TableViewCellClickScript>().First(c => c.GetComponent<ButtonInfoScript>().m_buttonID == item));
    }

    static void Press(TableViewCellClickScript cell)
    {
        Engine.Handle(() => { cell.OnPointerDown(null); cell.OnPointerUp(null); cell.OnPointerClick(null); });
        Engine.Frame();
    }
}
