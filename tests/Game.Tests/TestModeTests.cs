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
        Press("tool", 0);
        Tap(player.x + 1, player.y);
        Place("blueCoin", player.x + 2, player.y);

        Assert.NotNull(Play());
        float x = GameObject.Find("Player").transform.position.x;
        Assert.Contains("CoinsText: 0", More("show"));
        string walked = More("tap 330 200", "key mouse0 30", "show");   // the stick held to the right

        Assert.True(GameObject.Find("Player").transform.position.x > x + 2);
        Assert.Contains("CoinsText: 1", walked);
    }

    /// <summary>From TestMode: the first debug user, registered and logged in, then the editor on its own map.</summary>
    static string OpenOwnMap()
    {
        return RunFrom("TestMode", "wait 30", "click User1Button", "wait 30", "click RegisterButton", "wait 30", "click LoginButton", "wait 30",
            "click EditorButton", "wait 30");
    }

    /// <summary>Chooses the resource in the editor's lists and taps it onto the cell (the first tap closes the lists).</summary>
    static void Place(string lid, int x, int y)
    {
        Press("tool", 2);
        foreach (ButtonInfoScript group in GameObject.Find("ThemeList").GetComponentsInChildren<ButtonInfoScript>())
        {
            Press(group.gameObject);
            ButtonInfoScript tile = GameObject.Find("ResList").GetComponentsInChildren<ButtonInfoScript>().FirstOrDefault(b => b.m_obj.GetComponent<DrawableItemScript>().m_lid == lid);
            if (tile == null) continue;
            Press(tile.gameObject);
            Tap(x, y);
            Tap(x, y);
            return;
        }
        Assert.Fail("no " + lid + " in the editor's lists");
    }

    /// <summary>The editor's play tool: the map is saved and played; the player made from its cell.</summary>
    static GameObject Play()
    {
        Press("tool", 1);
        Player.Command("wait 5");
        return GameObject.Find("Player");
    }

    /// <summary>More commands in the same run.</summary>
    static string More(params string[] commands)
    {
        StringWriter printed = new StringWriter();
        Player.Output = printed;
        foreach (string command in commands) Player.Command(command);
        return printed.ToString();
    }
}
