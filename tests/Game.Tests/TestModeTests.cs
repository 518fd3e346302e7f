using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The debug start (TestMode): a debug user's own map, generated for the local game mode (ground all round the
/// player), opened in the editor and played from its play tool with the stick at the lower left.
/// </summary>
public class TestModeTests : MapEditing
{
    [Fact]
    public void DebugUserPlaysItsOwnMapAndTakesTheCoin()
    {
        string printed = OpenOwnMap();
        Assert.Contains("registered: sys1", printed);
        Assert.Contains("logined: sys1", printed.Substring(printed.IndexOf("registered: sys1")));
        var player = Cell("player");
        Erase(player.x + 1, player.y);
        Place("blueCoin", player.x + 2, player.y);

        Assert.NotNull(Play());
        float x = GameObject.Find("Player").transform.position.x;
        Assert.Contains("CoinsText: 0", More("show"));
        string walked = More("tap 330 200", "key mouse0 30", "show");   // the stick held to the right

        Assert.True(GameObject.Find("Player").transform.position.x > x + 2);
        Assert.Contains("CoinsText: 1", walked);
    }

    [Fact]
    public void ChestTakesTheBagsBreadKeepsItForTheNextRunAndGivesItBack()
    {
        var player = Beside("lgr19x0");
        Erase(player.x + 3, player.y);
        Place("blueStore", player.x + 4, player.y);
        Place("lgwtsfGame", player.x + 5, player.y);
        Play();
        Assert.Contains("StoreToStoreButtonText", ToItAndA(60));
        Assert.Equal(new[] { "lgr19x0" }, Listed("Bag"));
        Press(Cell("Bag", "lgr19x0"));
        More("click StoreToStoreButton");
        Assert.Equal(new[] { "lgr19x0" }, Listed("Store"));
        Assert.Empty(Listed("Bag"));
        More("click StoreCloseButton");
        Assert.Null(GameObject.Find("Store"));

        OpenOwnMap(again: true);
        Play();
        ToItAndA(60);   // the saved map's bread is picked up again
        Assert.Equal(new[] { "lgr19x0" }, Listed("Store"));
        Press(Cell("Store", "lgr19x0"));
        More("click StoreToBagButton");
        Assert.Empty(Listed("Store"));
        Assert.Equal(2, GDataClassScript.Instance.getItemCount("lgr19x0"));
    }

    [Fact]
    public void FeedbackNoteSavesOneTextAndRefusesASecondSoon()
    {
        Beside("blueFeedbackNote");
        Play();
        Assert.Contains("FeedbackSubmitButtonText: Submit", ToItAndA());
        Assert.Contains("UIShowMessageDlgText: You've not entered anything", More("click FeedbackSubmitButton", "show"));
        More("type FeedbackField The cave is too dark", "click FeedbackSubmitButton", "wait 5");
        Assert.Null(GameObject.Find("FeedbackDlg"));

        string refused = More("click ButtonA", "wait 2", "type FeedbackField Again", "click FeedbackSubmitButton", "wait 5", "show");
        Assert.Contains("UIShowMessageDlgText: You've just submitted your information, please take a break and try again later", refused);
        More("click FeedbackCloseButton");
        Assert.Null(GameObject.Find("FeedbackDlg"));
        Assert.Equal(1f, Time.timeScale);   // the game runs again
        LeanCloud.AVObject row = new LeanCloud.AVQuery<LeanCloud.AVObject>("LogList").WhereEqualTo("type", "feedback").FindAsync().Result.Single();
        Assert.Equal("The cave is too dark", row.Get<string>("str"));
        Assert.Equal("sys1", row.Get<string>("userid"));
    }

    [Fact]
    public void CaveLeadsThePlayerToTheNextDepth()
    {
        Beside("blueCave");
        Play();
        string printed = ToItAndA() + More("wait 120");

        Assert.Contains("load: sfSceneDETPH1", printed);
        Assert.Equal(1, GDataClassScript.Instance.m_sceneDetph);
        Assert.Equal(3, Map.m_mode);
        Assert.Equal(Cell("player"), At());   // the next depth's player cell
        float x = Pos.x;
        More("tap 330 200", "key mouse0 60");
        Assert.True(Pos.x > x + 2);
    }

    [Fact]
    public void GeneratedDungeonsEndRoomWavesDieOnSpikesAndItsDoorLeadsToTheNextDepth()
    {
        AutoMapShowScript map;
        EnemyManagerScript end;
        (int x, int y) middle;
        List<(int x, int y)> way;
        float x;
        // The generator's rooms are random (seeded here, so a run repeats): the next debug user's own map, till the end room's first
        // waves come in at its middle (as when their second wave flies), the route below (the player two cells tall) reaches the end
        // room and the editor's view can be brought to it.
        for (int user = 1; ; user++)
        {
            UnityEngine.Random.seed = user;
            OpenOwnMap(user: user);
            map = Map;
            var drawn = new HashSet<string>();
            foreach (int v in map.m_layerArray) if (v >= 0 && v < map.m_resList.Count) drawn.Add(map.m_resList[v].GetComponent<DrawableItemScript>().m_resSceneIndex);
            Assert.Subset(drawn, new HashSet<string> { "f", "wt", "wf", "switch", "player" });
            end = UnityEngine.Object.FindObjectsOfType<EnemyManagerScript>().Single(m => m.m_rewardLid == "lgrSceneDoor");
            middle = Middle(end);
            if (end.m_enterA.m_randomPos && user < 6) continue;

            Play();
            x = Pos.x;
            More("tap 130 200", "key mouse0 300");   // the stick held to the left, across the start room
            Assert.True(Pos.x < x - 4);
            Assert.False(Free(At().x - 1, At().y));   // a wall stopped the player
            way = Route(middle.x, middle.y).Where(c => Far(c, middle) is > 4 and <= 17).ToList();   // from 17 cells out to 5
            if (way.Count == 0 && user < 6) continue;

            // The player has no weapon here, so the kill mission's hazard kills the waves: a spike at the end room's middle, where its
            // wave enemies and its boss come in. The editor zoomed out; its view follows the player's cell, which goes nearer till it shows the room.
            More("click ButtonPause", "wait 2", "click GameMenuEditButton", "wait 5");
            for (int i = 0; i < 25; i++) Press("zoomAdd", 0);
            EnemyManagerScript[] arenas = UnityEngine.Object.FindObjectsOfType<EnemyManagerScript>();
            for (int hop = 0; hop < 8 && !(Seen(middle) && Seen(way[0])); hop++)
            {
                var nearer = Enumerable.Range(0, map.m_width).SelectMany(cx => Enumerable.Range(0, map.m_height).Select(cy => (x: cx, y: cy)))
                    .Where(c => Free(c.x, c.y) && Free(c.x, c.y + 1) && Seen(c) && !arenas.Any(m => Far(c, Middle(m)) <= 9))   // away from where the arenas start
                    .OrderBy(c => System.Math.Abs(c.x - way[0].x) + System.Math.Abs(c.y - way[0].y)).First();
                Place("bluePlayer", nearer.x, nearer.y);
                Play();
                More("click ButtonPause", "wait 2", "click GameMenuEditButton", "wait 5");
            }
            if ((Seen(middle) && Seen(way[0])) || user == 6) break;
        }
        Assert.True(Seen(middle) && Seen(way[0]));
        Place("blueSpikes", middle.x, middle.y);
        Place("bluePlayer", way[0].x, way[0].y);

        Play();
        WalkTo(way.Last().x, way.Last().y);   // into the end room
        More("wait 60");
        Assert.Same(GameObject.Find("Player"), end.m_enterA.m_target);
        for (int i = 0; i < 40 && end; i++) More("wait 20");
        Assert.False(end);   // cleared: its waves are dead
        DrawableItemScript door = UnityEngine.Object.FindObjectsOfType<DrawableItemScript>().Single(d => d.m_lid == "lgrSceneDoor" && d.gameObject.activeInHierarchy);
        Assert.Equal(3f, GameObject.Find("Player").GetComponent<PlayerScript>().m_hp);

        WalkTo((int)(door.transform.position.x / map.m_tiledWdith), (int)(door.transform.position.y / map.m_tiledHeight));
        string printed = More("click ButtonA", "wait 120");
        Assert.Contains("load: sfSceneDETPH1", printed);
        Assert.Equal(1, GDataClassScript.Instance.m_sceneDetph);
        Assert.Equal(Cell("player"), At());   // the next depth's player cell
        x = Pos.x;
        More("tap 330 200", "key mouse0 60");
        Assert.True(Pos.x > x + 2);
    }

    [Fact]
    public void KillMissionCountsTheBeetlesAndPaysOnceAtTheMissionNote()
    {
        var player = Beside("blueMissionNote");
        for (int i = 4; i < 9; i++)
        {
            Place("blueSpikes", player.x + i, player.y);   // under the beetle, which meets it at once
            Place("lgebsfGame", player.x + i, player.y);
        }
        Play();
        string listed = ToItAndA();
        Assert.Contains("ProgressText: 4 / 5", listed);
        Assert.Contains("Name: Eliminate the beetle\nNote: Eliminate 5 beetles\nCoins: 10\nGems: 10\nProgressText: Mission Complete", listed);
        Assert.Contains("Name: Reach the fifth stage\nNote: Reach the fifth stage\nCoins: 100\nGems: 100\nProgressText: 0 / 1", listed);

        Press(Cell("MissionList", "clearlge1mode1"));
        Assert.Equal(new[] { "gotoLevel5" }, Listed("MissionList"));
        Assert.Contains("GemsText: 410", More("click MissionCloseButton", "show"));
        Assert.Equal(10, GDataClassScript.Instance.m_coinsCount);

        OpenOwnMap(again: true);   // the beetles meet the spikes again
        Play();
        long gems = GDataClassScript.Instance.m_gemsCount;
        Assert.DoesNotContain("Eliminate the beetle", ToItAndA());
        Assert.Equal(gems, GDataClassScript.Instance.m_gemsCount);
    }

    static Vector3 Pos { get { return GameObject.Find("Player").transform.position; } }

    /// <summary>The main-layer cell that the player stands in.</summary>
    static (int x, int y) At()
    {
        return ((int)(Pos.x / Map.m_tiledWdith), (int)(Pos.y / Map.m_tiledHeight));
    }

    /// <summary>A cell of the map that is neither a wall nor ground (which the generator's uncarved -100 reads as), with no spikes under it.</summary>
    static bool Free(int x, int y)
    {
        AutoMapShowScript map = Map;
        if (x < 0 || y < 0 || x >= map.m_width || y >= map.m_height) return false;
        int v = map.m_layerArray[3, x, y];
        return v != -100 && (v < 0 || map.m_resList[v].GetComponent<DrawableItemScript>().m_type != "ground") && map.m_layerArray[2, x, y] < 0;
    }

    /// <summary>The shortest way over free cells (the player is two cells tall) from the player to the reachable cell nearest that one.</summary>
    static List<(int x, int y)> Route(int tx, int ty)
    {
        var back = new Dictionary<(int x, int y), (int, int)> { [At()] = At() };
        var queue = new Queue<(int x, int y)>(new[] { At() });
        while (queue.Count > 0)
        {
            var c = queue.Dequeue();
            foreach (var n in new[] { (c.x + 1, c.y), (c.x - 1, c.y), (c.x, c.y + 1), (c.x, c.y - 1) })
                if (!back.ContainsKey(n) && Free(n.Item1, n.Item2) && Free(n.Item1, n.Item2 + 1)) { back[n] = c; queue.Enqueue(n); }
        }
        var path = new List<(int x, int y)>();
        for (var c = back.Keys.OrderBy(k => (k.x - tx) * (k.x - tx) + (k.y - ty) * (k.y - ty)).First(); c != At(); c = back[c]) path.Insert(0, c);
        return path;
    }

    /// <summary>The stick pointed from the player at each cell of the route there in turn.</summary>
    static void WalkTo(int tx, int ty)
    {
        float t = Map.m_tiledWdith;
        foreach (var c in Route(tx, ty))
            for (int i = 0; i < 20; i++)
            {
                Vector2 d = new Vector2((c.x + 0.5f) * t - Pos.x, (c.y + 0.5f) * t - Pos.y);
                if (d.magnitude < 0.3f) break;
                // the stick's middle is at (196, 200)
                More("tap " + (int)(196 + 100 * d.x / d.magnitude) + " " + (int)(200 + 100 * d.y / d.magnitude), "key mouse0 " + System.Math.Clamp((int)(d.magnitude / 0.11f), 1, 10));
            }
    }

    /// <summary>The cell at the middle of an arena (where its manager stands).</summary>
    static (int x, int y) Middle(EnemyManagerScript arena)
    {
        return (arena.m_sx + arena.m_w / 2, arena.m_sy + arena.m_h / 2);
    }

    static int Far((int x, int y) a, (int x, int y) b)
    {
        return System.Math.Max(System.Math.Abs(a.x - b.x), System.Math.Abs(a.y - b.y));
    }

    /// <summary>Whether the editor's view shows that cell, away from its edges.</summary>
    static bool Seen((int x, int y) c)
    {
        GDataClassScript data = GDataClassScript.Instance;
        float x = data.gameXtoScreen((c.x + 0.5f) * Map.m_tiledWdith), y = data.gameYtoScreen((c.y + 0.5f) * Map.m_tiledHeight);
        return x >= 60 && x < 1220 && y >= 60 && y < 660;
    }

    /// <summary>The debug user's map in the editor, with that resource two cells right of the player, the cell between cleared
    /// and a wall behind it, where the player stops.</summary>
    static (int x, int y) Beside(string lid)
    {
        OpenOwnMap();
        var player = Cell("player");
        Erase(player.x + 1, player.y);
        Place(lid, player.x + 2, player.y);
        Place("lgwtsfGame", player.x + 3, player.y);
        return player;
    }

    /// <summary>From TestMode: a debug user (the first), registered and logged in, then the editor on its own map.</summary>
    static string OpenOwnMap(bool again = false, int user = 1)
    {
        if (again) return RunFrom("TestMode", "wait 30", "click User1Button", "wait 30", "click EditorButton", "wait 30");
        return RunFrom("TestMode", "wait 30", "click User" + user + "Button", "wait 30", "click RegisterButton", "wait 30", "click LoginButton", "wait 30",
            "click EditorButton", "wait 30");
    }

    static void Erase(int x, int y)
    {
        Press("tool", 0);
        Tap(x, y);
    }

    /// <summary>The items that a grid of the open dialog shows (its bag or its chest).</summary>
    static string[] Listed(string grid)
    {
        return GameObject.Find(grid).GetComponentsInChildren<ButtonInfoScript>().Where(b => b.m_buttonIndex >= 0).OrderBy(b => b.m_buttonIndex).Select(b => b.m_buttonID).ToArray();
    }

    static GameObject Cell(string grid, string item)
    {
        return GameObject.Find(grid).GetComponentsInChildren<ButtonInfoScript>().First(b => b.m_buttonID == item).gameObject;
    }

    /// <summary>Chooses the resource in the editor's lists and taps it onto the cell (the first tap closes the lists).</summary>
    static void Place(string lid, int x, int y)
    {
        ZoomOutTo(x, y);   // while the lists are open, the zoom buttons are hidden
        Press("tool", 2);
        foreach (ButtonInfoScript group in GameObject.Find("ThemeList").GetComponentsInChildren<ButtonInfoScript>())
        {
            Press(group.gameObject);
            ButtonInfoScript tile = Tile(lid);
            // resources that share an id are one button that opens their own list
            for (int shared = 0, count = Tiles(null).Length; tile == null && shared < count; shared++)
            {
                Press(group.gameObject);
                Press(Tiles(null)[shared].gameObject);
                tile = Tile(lid);
            }
            if (tile == null) continue;
            Press(tile.gameObject);
            Tap(x, y);
            Tap(x, y);
            return;
        }
        Assert.Fail("no " + lid + " in the editor's lists");
    }

    /// <summary>The button of that resource in the editor's list (of any that stands for several, with null).</summary>
    static ButtonInfoScript Tile(string lid)
    {
        return Tiles(lid).FirstOrDefault();
    }

    static ButtonInfoScript[] Tiles(string lid)
    {
        return GameObject.Find("ResList").GetComponentsInChildren<ButtonInfoScript>().Where(b => lid == null
            ? b.m_obj.GetComponent<DrawableItemScript>().m_mulRes > 0
            : b.m_obj.GetComponent<DrawableItemScript>().m_lid == lid && b.m_obj.GetComponent<DrawableItemScript>().m_mulRes == 0).ToArray();
    }

    /// <summary>The editor's play tool: the map is saved and played; the player made from its cell.</summary>
    static GameObject Play()
    {
        Press("tool", 1);
        Player.Command("wait 5");
        return GameObject.Find("Player");
    }

    /// <summary>The stick held to the right (lower left of the screen), then button A; what shows.</summary>
    static string ToItAndA(int frames = 30)
    {
        return More("tap 330 200", "key mouse0 " + frames, "click ButtonA", "wait 2", "show");
    }
}
