using System;
using System.IO;
using System.Linq;
using LeanCloud;
using UnityEngine;
using Xunit;

public class OnlineTests : MapEditing
{
    // The BigMap's first sector (GDataClassScript's default range): its map file and Photon room.
    const string Sector = "sfSceneDETPH0SX10SY10EX10EY10END";

    // A map file as the editor saves it, holding that many coins of the built-in theme.
    static void CoinMap(string file, int coins, string more = "")
    {
        string tiles = string.Concat(Enumerable.Range(0, coins).Select(x => "<t x=\"" + x + "\" y=\"2\" l=\"blueCoin\"/>")) + more;
        File.WriteAllText(Path.Combine(Application.persistentDataPath, file),
            "<root layercount=\"1\" mapwidth=\"40\" mapheight=\"10\" theme=\"[Blue]\" fillLid=\"\"><resInfo/><layer index=\"0\">" + tiles + "</layer></root>");
    }

    // A map file in the game's compressed form (5 property bytes, 8-byte length, LZMA data), as it goes to the servers.
    static byte[] Packed(string file)
    {
        MemoryStream packed = new MemoryStream();
        using (FileStream map = File.OpenRead(Path.Combine(Application.persistentDataPath, file)))
        {
            SevenZip.Compression.LZMA.Encoder coder = new SevenZip.Compression.LZMA.Encoder();
            coder.WriteCoderProperties(packed);
            packed.Write(System.BitConverter.GetBytes(map.Length), 0, 8);
            coder.Code(map, packed, map.Length, -1, null);
        }
        return packed.ToArray();
    }

    static void Save(string className, params object[] fields)
    {
        AVObject row = new AVObject(className);
        for (int i = 0; i < fields.Length; i += 2) row[(string)fields[i]] = fields[i + 1];
        row.SaveAsync().Wait();
    }

    static string Then(params string[] commands)
    {
        foreach (string command in commands) Player.Command(command);
        return Player.Output.ToString();
    }

    static AVObject[] Rows(string className)
    {
        return new AVQuery<AVObject>(className).FindAsync().Result.ToArray();
    }

    // From the title, by taps in the editor: a new map, the eraser (two cells wide) opens the ground right of the
    // room into a corridor, and 30 coins (the map's own and 29 drawn) lie in a row from the player to the reward
    // box at its end. Returns the player's cell.
    static (int x, int y) DrawCoinRow()
    {
        OpenNewMap();
        var (px, py) = Cell("player");
        Press("tool", 0);
        Press("penSizeAdd", 0);
        for (int x = px + 18; x < px + 30; x += 2) Tap(x, py);
        Tap(px - 2, py);
        Press("tiled", 0);
        Tap(px - 2, py);
        Press("tiled", 3);
        for (int x = px - 1; x < px + 29; x++) if (x != px + 5) Tap(x, py);
        Press("tiled", 5);
        Tap(px + 29, py);
        return (px, py);
    }

    // The editor's play tool (a test run), a walk right to the reward box, and the succeed UI's Submit.
    static string PlayToTheBoxAndSubmit()
    {
        Press("tool", 1);
        Assert.Equal(2, Map.m_mode);
        return Then("key d 500", "click SubmitMapButton", "wait 10", "show");
    }

    // Players on one server: the server's own folder, and a device's (persistent) folder by name.
    void OnServer() { Environment.SetEnvironmentVariable("GAME_SERVER_PATH", Path.Combine(Folder, "server")); }
    void OnDevice(string name) { Environment.SetEnvironmentVariable("GAME_PERSISTENT_PATH", Path.Combine(Folder, name)); }

    static void Publish()
    {
        DrawCoinRow();
        PlayToTheBoxAndSubmit();
    }

    [Fact]
    public void PlayedMapIsPublishedAndAnotherPlayerOnTheServerFindsAndRaidsIt()
    {
        OnServer();
        DrawCoinRow();
        string printed = PlayToTheBoxAndSubmit();

        Assert.Contains("map saved", printed);
        Assert.Contains("SubmitedOkButtonText: Ok", printed);
        AVObject map = Assert.Single(Rows("Maps"));
        Assert.Equal("Player1", map.Get<string>("userid"));
        Assert.Equal(30, map.Get<int>("coinscount"));
        Assert.Equal("lc7zip", map.Get<string>("loc"));
        Assert.Equal(1L, map.Get<long>("mapNumber"));
        Assert.Equal("1", Rows("AppInfo").Single(r => r.Get<string>("key") == "mapCount").Get<string>("value"));
        Assert.Equal(1L, AVUser.CurrentUser.Get<long>("mapCount"));
        Assert.Equal(map.ObjectId, Assert.Single(Rows("MapInfo")).Get<string>("mapid"));
        Then("click SubmitedOkButton");   // back in the editor, the test run's dialogs closed
        Assert.Equal(1, Map.m_mode);
        Assert.False(Map.m_testModeSucceedUI.activeSelf);

        OnDevice("data2"); // a second player on the same server
        string found = Run("wait 30", "click SearchButton", "wait 10", "click SearchMapButton", "wait 30", "show");
        Assert.Contains("SearchInfoTextUser: Player: Player1", found);
        Assert.Contains("SearchInfoTextA: Coins: 30", found);
        string raided = Then("click PlayButton", "key d 500", "wait 10", "show");

        Assert.Equal(3, Map.m_mode);
        Assert.Contains("CoinsText: 30/30", raided);
        Assert.Contains("GameSucceedOkButtonText: Ok", raided);
        Assert.Equal(31L, Rows("items").Single(r => r.Get<string>("userid") == "Player2").Get<long>("count"));
        AVObject info = Assert.Single(Rows("MapInfo"));
        Assert.Equal(1, info.Get<int>("trycount"));
        Assert.Equal(1, info.Get<int>("successcount"));
        Assert.Contains("UserCoinsText: 31", Then("click GameSucceedOkButton", "wait 30", "show"));   // the title shows the player's coins

        OnDevice("data");
        string back = Run("wait 60", "show");
        Assert.Contains("MsgButtonText: Messages (2)", back);
        Assert.Contains("Player2 has entered the scene created by Player1", back);
        Assert.Contains(Rows("MsgList"), m => m.Get<string>("mapuserid") == "Player1"
            && m.Get<string>("str") == "Player2 has found your treasure chest, and taken away 1 of your gold coins");
    }

    [Theory]
    [InlineData(false, "At least 30 gold coins must be included in the scene")]
    [InlineData(true, "In the test you must obtain all the gold coins in the scene")]
    public void PublishingIsRefusedWithoutThirtyCoinsAllTaken(bool coinRow, string note)
    {
        if (coinRow)
        {
            var (px, py) = DrawCoinRow();
            Press("tiled", 3);
            Tap(px + 3, py + 2); // a 31st coin, out of reach
        }
        else
        {
            OpenNewMap(); // its one coin lies past the box
            var (px, py) = Cell("player");
            Press("tiled", 5);
            Tap(px + 2, py);
        }
        string printed = PlayToTheBoxAndSubmit();

        Assert.Contains(": " + note, printed);
        Assert.Empty(Rows("Maps"));
    }

    [Fact]
    public void ChartRowOpensThatMapByItsNumberEvenTheSearchersOwn()
    {
        OnServer();
        Publish();
        OnDevice("data2"); // a second player on the same server
        Publish();
        Save("MapChart", "MapID", "1", "PlayerID", "Player1", "Rate", "3"); // the server's chart lists map number 1

        OnDevice("data");
        string printed = Run("wait 30", "click SearchButton", "wait 10", "show", "click UISearchMapRow(Clone)", "wait 30", "show");

        Assert.Contains("MapID: Scene ID: 1", printed);
        Assert.Contains("SearchInfoTextUser: Player: Player1", printed);
        Assert.Equal(Rows("Maps").Single(m => m.Get<long>("mapNumber") == 1).ObjectId, Map.m_mapid);
    }

    [Fact]
    public void RandomSearchSkipsOwnMapsAndGivesUp()
    {
        Publish();

        string printed = Run("wait 30", "click SearchButton", "wait 10", "click SearchMapButton", "wait 30", "show");

        Assert.Contains(": Search failed, you can try again later", printed);
        Assert.DoesNotContain("SearchInfoTextUser: Player", printed);
        Assert.Equal(0, Assert.Single(Rows("MapInfo")).Get<int>("searchcount"));
        Assert.DoesNotContain("Search failed", More("wait 200", "show"));   // the note is shown once, then goes
    }

    [Theory]
    [InlineData("doneButton", "ServerMsgButton", 405, false)]
    [InlineData("cancelButton", "ServerMsgCancelButton", 400, false)]
    [InlineData("doneButton", "ServerMsgCancelButton", 400, true)]
    public void ServerMessagePaysItsButtonAndIsMarkedShownWhenItSays(string markWhen, string button, int gems, bool shownAgain)
    {
        Save("AppInfo", "key", "msg", "value", "{\"id\":\"welcome1\",\"msg\":\"Welcome back\",\"buttonText\":\"Take\",\"rewardName\":\"gems\","
            + "\"rewardLid\":\"gems\",\"rewardCount\":5,\"markWhen\":\"" + markWhen + "\"}");

        string printed = Run("wait 30", "show");
        Assert.Contains("ServerMsgText: Welcome back", printed);
        Assert.Contains("ServerMsgButtonText: Take", printed);
        printed = Then("click " + button, "wait 10", "show");

        Assert.Contains("GemsText: " + gems, printed);
        Assert.Equal(gems > 400, printed.Contains("UIShowMessageDlgText: You've got a reward of 5 gems"));
        Assert.Equal((long)gems, AVUser.CurrentUser.Get<long>("gems"));
        Assert.Equal(shownAgain, Run("wait 30", "show").Contains("ServerMsgText: Welcome back"));
    }

    [Theory]
    [InlineData(-1, 1)]
    [InlineData(50, 5)]
    [InlineData(5, 1)]
    public void FindingTheChestTakesATenthOfTheAuthorsCoinsAndPushesToThem(int authorCoins, int taken)
    {
        Run("wait 30");
        PlayerPrefs.DeleteAll(); // a new device: the title registers the next PlayerN
        Save("AppInfo", "key", "pushMsg", "value", "yes");
        if (authorCoins >= 0) Save("items", "itemid", "coins", "userid", "Player1", "count", authorCoins);
        // Player1's map as the server holds it: the player falls from (35,6) through the chest at (35,1).
        CoinMap("chest.xml", 30, "<t x=\"35\" y=\"6\" l=\"bluePlayer\"/><t x=\"35\" y=\"1\" l=\"blueRewardBox\"/>");
        Save("Maps", "userid", "Player1", "username", "Player1", "status", "run", "loc", "lc7zip", "fileurl", "", "data", Packed("chest.xml"), "makever", 1f, "coinscount", 30);

        Run("wait 30", "click SearchButton", "wait 10", "click SearchMapButton", "wait 30");
        string printed = Then("click PlayButton", "wait 200", "show");

        string note = "Player2 has found your treasure chest, and taken away " + taken + " of your gold coins";
        Assert.Contains("GameSucceedOkButtonText: Ok", printed);
        Assert.Contains(Rows("MsgList"), m => m.Get<string>("event") == "successful" && m.Get<string>("str") == note);
        AVObject push = Assert.Single(Rows("_Push"));
        Assert.Equal(note, push.Get<string>("alert"));
        Assert.Equal(1, Assert.Single(Rows("MapInfo")).Get<int>("successcount"));
        if (authorCoins >= 0) Assert.Equal(authorCoins - taken, Rows("items").Single(r => r.Get<string>("userid") == "Player1").Get<long>("count"));
    }

    [Fact]
    public void CoinBagDroppedInTheMapIsThereOnTheNextPlayAndPaysItsCoins()
    {
        Run("wait 30");
        PlayerPrefs.DeleteAll(); // a new device: the title registers the next PlayerN
        // Player1's map as the server holds it, and the bag of 15 coins that an earlier raider hit at (35,3) dropped.
        CoinMap("chest.xml", 30, "<t x=\"35\" y=\"6\" l=\"bluePlayer\"/><t x=\"35\" y=\"1\" l=\"blueRewardBox\"/>");
        Save("Maps", "userid", "Player1", "username", "Player1", "status", "run", "loc", "lc7zip", "fileurl", "", "data", Packed("chest.xml"), "makever", 1f, "coinscount", 30);
        Save("MapItems", "mapuserid", "Player1", "mapid", Rows("Maps")[0].ObjectId, "type", "coinsBag", "str", "15", "x", 35, "y", 3);

        Run("wait 30", "click SearchButton", "wait 10", "click SearchMapButton", "wait 30");
        string printed = Then("click PlayButton", "wait 200", "show");

        Assert.Contains("CoinsText: 15/30", printed);
        Assert.Empty(Rows("MapItems"));
        Assert.Equal(16L, Rows("items").Single(r => r.Get<string>("userid") == "Player2").Get<long>("count"));
    }
}

/// <summary>The world map's Edit and Play: the home sector's Photon room (m_gameMode 1) and its map.</summary>
public class WorldMapTests : MapEditing
{
    const string Sector = "sfSceneDETPH0SX10SY10EX10EY10END";

    // From the title: Start, a tap on the home sector (mid-screen), then the travel panel's button.
    static void OpenSector(string button)
    {
        Run("wait 30", "click StartGameButton", "wait 60", "tap 640 360", "wait 30", "click " + button, "wait 60");
    }

    [Fact]
    public void EditMakesTheSectorsMapSavesItToTheSectorAndPlaysItOverPhoton()
    {
        OpenSector("EditMapButton");
        Assert.Equal(1, Map.m_mode);
        Assert.Equal(Sector, PhotonNetwork.room.Name);
        // The map made for the sector is one screen of ground: a way dug in its top row, a player and a coin in it.
        Press("tool", 0);
        foreach (int x in new[] { 3, 4, 5, 6 }) Tap(x, 7);
        Press("tiled", 0);
        Tap(2, 7);
        Press("tiled", 3);
        Tap(5, 7);
        Press("save", 0);
        Assert.Contains("l=\"blueCoin\"", File.ReadAllText(Path.Combine(Application.persistentDataPath, Sector)));
        Assert.False(File.Exists(Path.Combine(Application.persistentDataPath, "map.xml")));

        Press("tool", 1);
        GameObject spawned = GameObject.Find("Player");
        Assert.NotNull(spawned.GetComponent<PhotonView>().owner);
        float start = spawned.transform.position.x;
        Player.Command("key d 60");
        Assert.True(spawned.transform.position.x > start + 2);
        Player.Output = new StringWriter();
        Player.Command("show");
        Assert.Contains("CoinsText: 1", Player.Output.ToString());
        Assert.Null(UnityEngine.Object.FindObjectOfType<RewardCommonScript>());
    }

    [Fact]
    public void PlayGetsTheRoomsMapFromTheServerAndItsEnemiesWalk()
    {
        // The operator's map of the room in the server folder's photon-maps, in the game's compressed form (5 property bytes, 8-byte length, LZMA data).
        string tiles = string.Concat(Enumerable.Range(0, 40).Select(x => "<t x=\"" + x + "\" y=\"1\" l=\"blueGround\"/>"))
            + "<t x=\"5\" y=\"3\" l=\"bluePlayer\"/><t x=\"8\" y=\"2\" l=\"blueCoin\"/><t x=\"25\" y=\"2\" l=\"blueEnemy\"/>";
        byte[] xml = System.Text.Encoding.UTF8.GetBytes("<root layercount=\"1\" mapwidth=\"40\" mapheight=\"10\" theme=\"[Blue]\"><resInfo/><layer index=\"0\">" + tiles + "</layer></root>");
        MemoryStream packed = new MemoryStream();
        SevenZip.Compression.LZMA.Encoder coder = new SevenZip.Compression.LZMA.Encoder();
        coder.WriteCoderProperties(packed);
        packed.Write(System.BitConverter.GetBytes((long)xml.Length), 0, 8);
        coder.Code(new MemoryStream(xml), packed, xml.Length, -1, null);
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "photon-maps"));
        File.WriteAllBytes(Path.Combine(Application.persistentDataPath, "photon-maps", Sector), packed.ToArray());

        OpenSector("PlayMapButton");

        Assert.Equal(3, Map.m_mode);
        Assert.Equal(1, Map.getItemCountinScene("c"));
        GameObject enemy = GameObject.FindGameObjectsWithTag("enemy").Single(e => e.GetComponent<PhotonView>());
        float x = enemy.transform.position.x;
        Player.Command("wait 60");
        Assert.NotEqual(x, enemy.transform.position.x);
    }
}
