/*
 * Runs the map editor's test play frame by frame. Each test opens a new map and draws tiles
 * relative to the player's cell with Draw. It then starts the run with Play, steps frames and keys
 * through Player.Command, and reads the printed UI with Show. Play asserts the editor reached mode
 * 2 before returning the spawned Player. Show swaps in a fresh writer, so its text holds only that
 * one show.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests : MapEditing
{
    [Fact]
    public void PlayerFallsOntoTheGroundAndWalksWithTheKeys()
    {
        OpenNewMap();
        var cell = Cell("player");
        Draw(0, cell.x, cell.y + 2);
        GameObject player = Play();
        float floor = cell.y * Map.m_tiledHeight;
        // floor is the bottom of the player's own cell in world units, so a start more than one
        // tile above it means the 60-frame wait has to carry a fall.
        Assert.True(player.transform.position.y > floor + Map.m_tiledHeight);

        Player.Command("wait 60");
        Assert.Equal(floor, player.transform.position.y, 2);

        float x = player.transform.position.x;
        Player.Command("key d 30");
        float walked = player.transform.position.x;
        Assert.True(walked > x + 2);
        // The first thirty frames after the key is released let any slide die out, so over the
        // next thirty x must stay the same to three decimals.
        Player.Command("wait 30");
        walked = player.transform.position.x;
        Player.Command("wait 30");
        Assert.Equal(walked, player.transform.position.x, 3);
        Player.Command("key a 30");
        Assert.True(player.transform.position.x < walked - 2);
        Assert.Equal(floor, player.transform.position.y, 2);
    }

    [Fact]
    public void TakingTheCoinRaisesTheCoinsText()
    {
        OpenNewMap();
        Play();
        Assert.Contains("CoinsText: 0/1", Show());
        Assert.Equal("coins", Object.FindObjectOfType<RewardCommonScript>().m_type);

        Player.Command("key d 60");

        Assert.Contains("CoinsText: 1/1", Show());
        Assert.Null(Object.FindObjectOfType<RewardCommonScript>());
    }

    [Fact]
    public void DyingInATestRunShowsItsEndUi()
    {
        OpenNewMap();
        var cell = Cell("player");
        Draw(0, cell.x + 6, cell.y);
        Draw(4, cell.x + 3, cell.y);
        Draw(4, cell.x + 1, cell.y);
        Play();

        Player.Command("wait 500");

        Assert.Equal(0, Object.FindObjectOfType<PlayerScript>().m_hp);
        Assert.NotNull(GameObject.Find("TestModeEndUI"));
        Assert.Contains("TestEndEditButtonText: Edit", Show());
    }

    [Fact]
    public void ReachingTheRewardBoxInATestRunShowsTheSucceedUiAndPaysNothing()
    {
        OpenNewMap();
        var cell = Cell("player");
        Draw(5, cell.x + 2, cell.y);
        Play();

        Player.Command("key d 30");
        Player.Command("wait 30");

        Assert.NotNull(GameObject.Find("TestModeSucceedUI"));
        // A new player starts with 400 gems (the server-message tests reach 405 after a reward of
        // 5), so an unchanged count shows that a test run pays nothing.
        Assert.Equal(400, GDataClassScript.Instance.m_gemsCount);
        Assert.Contains("SubmitMapButtonText: Publish", Show());
    }

    // Picks the tile-bar button of that resource and taps the cell.
    static void Draw(int resource, int x, int y)
    {
        Press("tiled", resource);
        Tap(x, y);
    }

    // The editor's play button: the map is saved and played.
    static GameObject Play()
    {
        Press("tool", 1);
        Assert.Equal(2, Map.m_mode);
        return GameObject.Find("Player");
    }

    static string Show()
    {
        Player.Output = new StringWriter();
        Player.Command("show");
        return Player.Output.ToString();
    }
}
