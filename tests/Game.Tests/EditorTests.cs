/*
 * Runs the map editor the way a user does, by sending player commands through Run from the title
 * scene, and then reads the editor's AutoMapShowScript state. MapEditing's helpers find the editor
 * by its MapEditor object, so OpenNewMap, or a run that reaches the editor, must come before Map,
 * Cell, Press or Tap. Layer 3 of m_layerArray is the main layer: each cell holds -1 when empty, or
 * else an index into m_resList, whose object sits in m_layerObjs at the same place. Tap zooms out
 * until the cell is on screen, then sends a pixel, so tests name cells and never pixels.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class EditorTests : MapEditing
{
    [Fact]
    public void NewMapOptionsBuildTheDefaultMapInTheEditor()
    {
        string printed = OpenNewMap();

        AutoMapShowScript map = Map;
        Assert.Equal(1, map.m_mode);
        Assert.Equal(40, map.m_width);
        Assert.Equal(20, map.m_height);
        Assert.Equal(new[] { "bluePlayer", "blueGround", "blueBox", "blueCoin", "blueEnemy", "blueRewardBox" },
            map.m_resList.Select(r => r.GetComponent<DrawableItemScript>().m_lid));
        Assert.Equal(new[] { 0, 1, 2, 3, 4, 5 }, map.m_curResList);
        // The output holds every scene of the run, so the check only looks at the text after the
        // last map scene is shown.
        Assert.Contains("CoinsText: 1", printed.Substring(printed.LastIndexOf("scene: maptest")));
        Assert.Equal(1, map.getItemCountinScene("c"));
        // The player must not be on row 0, because the drawing tests read row y-1 under the
        // player's row.
        Assert.True(Cell("player").y > 0);
    }

    [Fact]
    public void NewMapOptionsKeepTheMapsThemeWhenTheServersListCaptionsItOtherwise()
    {
        LeanCloud.AVObject themes = new LeanCloud.AVObject("AppInfo");
        themes["key"] = "newThemes";
        // The server lists the Blue theme under the caption "Blue Game"; the map must keep the
        // theme name Blue and not take the caption.
        themes["value"] = "{\"themes\": [{\"name\": \"Game\",\"caption\": \"Game\",\"mode\": 1,\"indoor\": false},{\"name\": \"Blue\",\"caption\": \"Blue Game\",\"mode\": 0,\"indoor\": true}]}";
        themes.SaveAsync().Wait();

        Assert.Contains("CoinsText: 1", OpenNewMap());
        Assert.Equal("Blue", Map.m_mapTheme);
    }

    /// <summary>
    /// Each case puts one side under the minimum of 10 (a width of 9, then a height of 7), while
    /// the other side is valid.
    /// </summary>
    [Theory]
    [InlineData("9", "20")]
    [InlineData("40", "7")]
    public void OptionsRefuseAMapSizeOutOfRange(string width, string height)
    {
        string printed = OpenNewMap(width, height);

        Assert.Equal(0, Map.m_mode);
        Assert.NotNull(GameObject.Find("MapOptions"));
        Assert.Contains("NoteText: The width and height of the scene should be larger than 10 but less than 600.", printed);
    }

    [Fact]
    public void CancellingTheNewMapOptionsGoesBackToTheMapList()
    {
        string printed = Run("wait 30", "click MapButton", "wait 10", "click NewMapButton", "wait 5", "click MapOptionsCancelButton", "wait 5", "show");

        Assert.Contains("scene: MapManager", printed.Substring(printed.LastIndexOf("scene: ")));
    }

    [Fact]
    public void DrawingGroundRetilesTheGroundUnderIt()
    {
        OpenNewMap();
        AutoMapShowScript map = Map;
        var player = Cell("player");
        // The cell three to the right of the player's row; the cells below it, y-1 and y-2, must
        // already hold ground objects for Sprite to read.
        int x = player.x + 3, y = player.y;
        Rect inner = Sprite(map, x, y - 2);
        Rect floor = Sprite(map, x, y - 1);
        Assert.NotEqual(inner, floor);

        // Index 1 of the tile bar draws m_resList[1], blueGround, so the cell stores 1.
        Press("tiled", 1);
        Tap(x, y);

        Assert.Equal(1, map.m_layerArray[3, x, y]);
        Assert.Equal("blueGround", map.m_layerObjs[3, x, y].GetComponent<DrawableItemScript>().m_lid);
        // The top ground changes from the surface sprite to the inner sprite once ground is drawn
        // over it.
        Assert.Equal(inner, Sprite(map, x, y - 1));
    }

    [Fact]
    public void ResourceChosenFromTheListsIsDrawnAndErased()
    {
        OpenNewMap();
        AutoMapShowScript map = Map;
        var player = Cell("player");

        Press("tool", 2);
        Assert.Equal(new[] { "Common", "Ground and Box", "Obstacle", "Enemy", "Adornment" },
            GameObject.Find("ThemeList").GetComponentsInChildren<UnityEngine.UI.Text>().Select(t => t.text));
        // The enemy theme's list holds a single resource, so Single finds it and fails if there
        // are more.
        Press(GameObject.Find("ThemeList").GetComponentsInChildren<ButtonInfoScript>().Single(b => b.m_buttonID == "enemy").gameObject);
        ButtonInfoScript enemy = GameObject.Find("ResList").GetComponentsInChildren<ButtonInfoScript>().Single();
        Assert.Equal("blueEnemy", enemy.m_obj.GetComponent<DrawableItemScript>().m_lid);
        Press(enemy.gameObject);
        // 4 is blueEnemy's place in m_resList, the same index that is later stored in the cell.
        Assert.Equal(4, map.m_curResIndex);

        Tap(player.x + 3, player.y);   // the first tap closes the lists
        Assert.Equal(-1, map.m_layerArray[3, player.x + 3, player.y]);
        Tap(player.x + 3, player.y);
        Assert.Equal(4, map.m_layerArray[3, player.x + 3, player.y]);

        // Tool 0 erases: the cell goes back to -1 and its object is removed.
        Press("tool", 0);
        Tap(player.x + 3, player.y);
        Assert.Equal(-1, map.m_layerArray[3, player.x + 3, player.y]);
        Assert.Null(map.m_layerObjs[3, player.x + 3, player.y]);
    }

    [Fact]
    public void SavedMapOpensAgainOnTheNextRun()
    {
        OpenNewMap();
        var player = Cell("player");
        // Index 2 of the tile bar is blueBox, which is checked after the reload.
        Press("tiled", 2);
        Tap(player.x + 2, player.y);
        // A fresh writer, so the note checked next comes only from the save and the show.
        Player.Output = new StringWriter();
        Press("save", 0);
        Player.Command("show");

        Assert.Contains("NoteText: Scene Saved.", Player.Output.ToString());
        Assert.True(File.Exists(Application.persistentDataPath + "/map1.xml"));

        // With a map already saved, NewMapButton opens it directly, so the options dialog never
        // appears.
        Run("wait 30", "click MapButton", "wait 10", "click NewMapButton", "wait 5");
        AutoMapShowScript map = Map;
        Assert.Equal(1, map.m_mode);
        Assert.Null(GameObject.Find("MapOptions"));
        Assert.Equal(40, map.m_width);
        Assert.Equal(player, Cell("player"));
        Assert.Equal("blueBox", map.m_resList[map.m_layerArray[3, player.x + 2, player.y]].GetComponent<DrawableItemScript>().m_lid);
        Assert.Equal(1, map.getItemCountinScene("c"));
    }

    /// <summary>
    /// The cell must hold an object on the main layer, or the lookup fails.
    /// </summary>
    static Rect Sprite(AutoMapShowScript map, int x, int y)
    {
        return map.m_layerObjs[3, x, y].GetComponent<SpriteRenderer>().sprite.rect;
    }
}

/// <summary>The map editor as a user drives it: the new-map options, the editor's buttons, taps on cells.</summary>
public abstract class MapEditing : Fresh
{
    /// <summary>
    /// Looked up on every use, so it always gives the editor of the current run.
    /// </summary>
    protected static AutoMapShowScript Map { get { return GameObject.Find("MapEditor").GetComponent<AutoMapShowScript>(); } }

    /// <summary>From the title: Maps, New map, the size in the options dialog, Save.</summary>
    protected static string OpenNewMap(string width = "40", string height = "20")
    {
        return Run("wait 30", "click MapButton", "wait 10", "click NewMapButton", "wait 5",
            "type MapWidthField " + width, "type MapHeightField " + height, "click MapOptionsSaveButton", "wait 5", "show");
    }

    /// <summary>The cell on the main layer that holds the resource of that id.</summary>
    protected static (int x, int y) Cell(string id)
    {
        // Scans column by column and returns the first match in x order, or (-1, -1) when no cell
        // holds it. It compares m_resSceneIndex, not m_lid.
        AutoMapShowScript map = Map;
        for (int x = 0; x < map.m_width; x++)
            for (int y = 0; y < map.m_height; y++)
            {
                int v = map.m_layerArray[3, x, y];
                if (v >= 0 && map.m_resList[v].GetComponent<DrawableItemScript>().m_resSceneIndex == id) return (x, y);
            }
        return (-1, -1);
    }

    /// <summary>The editor's button of that id and index (tile bar and tool column).</summary>
    protected static void Press(string id, int index)
    {
        // Several buttons can share an id and index; only the one that carries an EventTrigger is
        // the editor's clickable button.
        Press(Object.FindObjectsOfType<ButtonInfoScript>().First(b => b.m_buttonID == id && b.m_buttonIndex == index && b.GetComponent<EventTrigger>()).gameObject);
    }

    /// <summary>As the player's click: the button's EventTrigger entries and pointer handlers, then a frame.</summary>
    protected static void Press(GameObject button)
    {
        Engine.Handle(() => Player.Click(button));
        Player.Command("wait 1");
    }

    /// <summary>A tap on the middle of a map cell, once the editor takes taps again after a button.</summary>
    protected static void Tap(int x, int y)
    {
        // The first call zooms out as far as needed. After the wait the cell's pixel is worked out
        // again, so the tap uses the position after any zoom.
        ZoomOutTo(x, y);
        Player.Command("wait 12");
        Player.Command("tap " + ZoomOutTo(x, y));
    }

    /// <summary>More commands in the same run.</summary>
    protected static string More(params string[] commands)
    {
        // Output stays pointed at this writer after the call, so the next More or Run replaces it.
        StringWriter printed = new StringWriter();
        Player.Output = printed;
        foreach (string command in commands) Player.Command(command);
        return printed.ToString();
    }

    /// <summary>Presses the editor's zoom-out button until the middle of that cell is on the screen; its pixel there.</summary>
    protected static string ZoomOutTo(int x, int y)
    {
        AutoMapShowScript map = Map;
        GDataClassScript data = GDataClassScript.Instance;
        int sx, sy;
        // The middle of the cell in game units is converted to a screen pixel, for example x=5
        // with 32-unit tiles gives 176. If either axis is off screen, the loop zooms out once and
        // checks again. sy is only computed once sx is in range, and the loop only ends when both
        // are set and in range. It never ends if zooming cannot bring the cell on screen.
        while ((sx = (int)data.gameXtoScreen((x + 0.5f) * map.m_tiledWdith)) < 0 || sx >= Screen.width
            || (sy = (int)data.gameYtoScreen((y + 0.5f) * map.m_tiledHeight)) < 0 || sy >= Screen.height)
            Press("zoomAdd", 0);
        // "sx sy", the form that the tap command takes.
        return sx + " " + sy;
    }
}
