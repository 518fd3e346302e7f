using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>The player's items and money: the bag and the chest, the shop, missions, the reward ad and rewards.</summary>
public class ItemTests : MapEditing
{
    // ---- the shop, the bag, the quick bar, the maker and the save point, in a map made in the editor ----

    [Fact]
    public void ShopSellsForGemsAndCoinsPaysTheAdRowAndLeavesTheStoreRowUnpaid()
    {
        PlayMap(2, ("blueGunShop", 3), ("blueSavePoint", 7));
        Walk(3);
        string listed = More("click ButtonA", "show");
        Assert.Contains("ShopCoinsText: 0", listed);
        Assert.Contains("Title: Laser gun", listed);

        Assert.Contains("ShopGemsText: 399", More("click UIShopButton(Clone) 0", "click ShopBuyButton", "show"));
        Assert.Equal(1, GDataClassScript.Instance.getItemCount("lgrGun_e"));
        More("click UIShopButton(Clone) 7");
        Assert.Equal(404, GDataClassScript.Instance.m_gemsCount);
        More("click UIShopButton(Clone) 8", "click ShopBuyButton", "wait 2");
        Assert.Equal(404, GDataClassScript.Instance.m_gemsCount);
        More("click ShopCloseButton");

        Walk(4);
        More("click ButtonA");   // the save point banks the 3 coins taken on the way
        Assert.Equal(3, GDataClassScript.Instance.m_coinsCount);
        Walk(-4);
        Assert.Contains("ShopCoinsText: 2", More("click ButtonA", "click UIShopButton(Clone) 5", "click ShopBuyButton", "show"));
        Assert.Equal(1, GDataClassScript.Instance.getItemCount("lgr19x0"));
    }

    [Fact]
    public void BagEatsRemovesAndBuysALevelWithCoins()
    {
        PlayMap(11, ("blueSavePoint", 12), ("blueGunShop", 14));
        Walk(12);
        More("click ButtonA");
        Walk(2);
        More("click ButtonA", "click UIShopButton(Clone) 5", "click ShopBuyButton", "click UIShopButton(Clone) 0", "click ShopBuyButton", "click ShopCloseButton");
        Assert.Equal(10, GDataClassScript.Instance.m_coinsCount);

        More("click ButtonItemBag");
        GameObject bag = GameObject.Find("Bag");
        Assert.Equal(new[] { "lgr19x0", "lgrGun_e" }, Listed(bag));
        Press(GameObject.Find("BagTypeBar"), 1); // the Equip tab: the gun is the second entry of the bag
        Assert.Equal(new[] { "lgrGun_e" }, Listed(bag));
        Press(bag, "lgrGun_e");
        More("click BagRemoveButton");
        Assert.Equal(0, GDataClassScript.Instance.getItemCount("lgrGun_e"));
        Press(GameObject.Find("BagTypeBar"), 0);
        Press(bag, "lgr19x0");
        Assert.Contains("HPText: 8/10", More("click BagUseButton", "show"));
        Assert.Empty(Listed(bag));

        string upgraded = More("click BagUpgradeButton", "show");
        Assert.Contains("LevelStatus: Lv. 2", upgraded);
        Assert.Contains("BagUpgradeButtonText: 80", upgraded);
        Assert.Equal(0, GDataClassScript.Instance.m_coinsCount);
    }

    [Fact]
    public void BreadBoughtInTheShopIsEatenFromTheQuickBar()
    {
        PlayMap(0, ("blueSavePoint", 6), ("blueGunShop", 8));
        Walk(6);
        More("click ButtonA");
        Walk(2);
        More("click ButtonA", "click UIShopButton(Clone) 5", "click ShopBuyButton", "click ShopCloseButton");
        Assert.Contains("HPText: 8/10", More("click UIToolBarButtonSel(Clone)", "show"));
        Assert.Equal(0, GDataClassScript.Instance.getItemCount("lgr19x0"));
    }

    [Fact]
    public void SavePointKeepsTheBagAndGemsForTheNextRun()
    {
        PlayMap(0, ("blueGunShop", 2), ("blueSavePoint", 4));
        Walk(2);
        More("click ButtonA", "click UIShopButton(Clone) 0", "click ShopBuyButton", "click ShopCloseButton");
        Walk(2);
        More("click ButtonA");

        Run("wait 30", "click MapButton", "wait 10", "click NewMapButton", "wait 5");
        Press("tool", 1);
        Assert.Equal(399, GDataClassScript.Instance.m_gemsCount);
        Assert.Equal(1, GDataClassScript.Instance.getItemCount("lgrGun_e"));

        // The next map of the same run loads the same save, without doubling the bag.
        More("click ButtonPause", "click GameMenuBackButton", "wait 30", "click MapButton", "wait 10", "click NewMapButton", "wait 5");
        Press("tool", 1);
        Assert.Equal(1, GDataClassScript.Instance.getItemCount("lgrGun_e"));
    }

    [Fact]
    public void MakerMakesATorchFromWoodThatAServerMessageGaveAndTheBagEquipsIt()
    {
        PlayMap(0, ("blueSavePoint", 2));
        Walk(2);
        More("click ButtonA");   // a save, which the next map loads the bag from
        LeanCloud.AVObject message = new LeanCloud.AVObject("AppInfo");
        message["key"] = "msg";
        message["value"] = "{\"id\":\"wood\",\"msg\":\"Wood\",\"rewardName\":\"Wood\",\"rewardLid\":\"lgrwood\",\"rewardCategory\":\"item\",\"rewardType\":\"wood\",\"rewardCount\":3}";
        message.SaveAsync().Wait();

        Run("wait 30", "click ServerMsgButton", "wait 2", "click MapButton", "wait 10", "click NewMapButton", "wait 5");
        Press("tool", 1);
        Assert.Equal(3, GDataClassScript.Instance.getItemCount("lgrwood"));
        More("click ButtonItemBuild", "click ItemGetButton", "click BuyOkButton");
        Assert.Equal(1, GDataClassScript.Instance.getItemCount("lgrwood"));
        Assert.Equal(1, GDataClassScript.Instance.getItemCount("lgrswordTorchA"));

        More("click ButtonItemBag");
        GameObject bag = GameObject.Find("Bag");
        Press(bag, "lgrswordTorchA");
        More("click BagUseButton");
        PlayerScript player = GameObject.Find("Player").GetComponent<PlayerScript>();
        Assert.NotEqual("", player.m_itemSword);
        Assert.Equal(new[] { "lgrwood" }, Listed(bag));
        Press(GameObject.Find("UIBagDlgH(Clone)"), 10006);   // the sword slot: the torch moves back into the bag
        More("click BagUseButton");
        Assert.Equal("", player.m_itemSword);
        Assert.Equal(new[] { "lgrwood", "lgrswordTorchA" }, Listed(bag));
    }

    // With no coins and no wood: the shop's coin row, the level upgrade and the maker refuse, and nothing changes.
    [Theory]
    [InlineData("click ButtonA|click UIShopButton(Clone) 1|click ShopBuyButton", "Not enough coins")]
    [InlineData("click ButtonItemBag|click BagUpgradeButton", "Not enough coins")]
    [InlineData("click ButtonItemBuild|click ItemGetButton|click BuyOkButton", "资源不够")]
    public void WhatCoinsOrWoodDoNotCoverIsRefused(string commands, string note)
    {
        PlayMap(0, ("blueGunShop", 2));
        Walk(2);
        string shown = More(commands.Split('|').Concat(new[] { "show" }).ToArray());
        Assert.Contains("NoteText: " + note, shown);
        Assert.Empty(GDataClassScript.Instance.m_sceneItemList);
        Assert.Equal(400, GDataClassScript.Instance.m_gemsCount);
        Assert.Equal(1, GameObject.Find("Player").GetComponent<PlayerScript>().m_level);
    }

    // ---- the chest, the reward ad and rewards ----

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
        box.AddComponent<PhotonView>();   // as the enemies' prefabs carry, whose drops are not made twice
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

    /// <summary>
    /// A new map made in the editor, as a user makes it: coins drawn on the cells right of the player, the
    /// named resources placed from the editor's resource lists that many cells right of it, then played.
    /// </summary>
    static void PlayMap(int coins, params (string lid, int dx)[] placed)
    {
        OpenNewMap();
        var player = Cell("player");
        Press("tiled", 3);
        for (int x = 1; x <= coins; x++) Tap(player.x + x, player.y);
        foreach (var tile in placed)
        {
            ZoomOutTo(player.x + tile.dx, player.y);   // while the lists are open, the zoom buttons are hidden
            Press("tool", 2);
            Press(GameObject.Find("ResList").GetComponentsInChildren<ButtonInfoScript>().Single(b => b.m_obj.GetComponent<DrawableItemScript>().m_lid == tile.lid).gameObject);
            Tap(player.x + tile.dx, player.y);   // the first tap closes the lists
            Tap(player.x + tile.dx, player.y);
        }
        Press("tool", 1);
    }

    /// <summary>Holds d (or a) for about that many cells' walk.</summary>
    static void Walk(int cells)
    {
        More((cells > 0 ? "key d " : "key a ") + (System.Math.Abs(cells) * 13 + 4));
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
