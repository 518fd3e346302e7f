/*
 * Title-screen login tests: the first run registers Player1 with 400 gems, a second run logs in
 * with what the first stored, and a stored value changed between runs leaves the title on the
 * can't-login UI.
 */
using UnityEngine;
using Xunit;

public class TitleTests : Fresh
{
    [Fact]
    public void FirstRunRegistersAndSecondLogsInWithTheStoredId()
    {
        string first = Run("wait 30", "show");
        Assert.Contains("registered: Player1", first);
        Assert.Contains("UsernameText: Username: Player1", first);
        Assert.Contains("GemsText: 400", first);

        string second = Run("wait 30", "show");
        Assert.Contains("loginOrRegister: Player1", second);
        Assert.Contains("logined: Player1", second);
        // Also rules out "registered: ", since it begins with "register".
        Assert.DoesNotContain("register: ", second);
        // The password is not the start of the device id, which the user's record holds.
        Assert.True(LeanCloud.AVUser.LogInAsync("Player1", SystemInfo.deviceUniqueIdentifier.Substring(0, 6)).IsFaulted);
    }

    [Fact]
    public void WrongStoredPasswordShowsTheCantLoginUi()
    {
        Run("wait 30");
        // Overwriting "drivenumber" after the first run makes the next run log in with that wrong
        // value.
        PlayerPrefs.SetString("drivenumber", "wrong1");

        string second = Run("wait 30", "show");
        Assert.Contains("LoginCantUI: Unable to log in", second);
        Assert.DoesNotContain("logined:", second);
    }
}
