/*
 * Checks that LngScript.getStr, for the language in GAME_SYSTEM_LANGUAGE, turns Chinese into
 * English and English into Chinese, and returns text already in that language unchanged.
 */
using UnityEngine;
using Xunit;

public class LanguageTests : Fresh
{
    [Theory]
    [InlineData("Chinese", "Coins", "金币")]
    [InlineData("English", "金币不够", "Not enough coins")]
    [InlineData("English", "Coins", "Coins")]
    public void PicksTheSystemLanguagesLineOrKeepsTheInput(string language, string text, string shown)
    {
        System.Environment.SetEnvironmentVariable("GAME_SYSTEM_LANGUAGE", language);
        LngScript lng = new GameObject("GDataClassScript").AddComponent<LngScript>();

        Assert.Equal(shown, lng.getStr(text));
    }
}
