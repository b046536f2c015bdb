// The rules of Player_Pref_Script, kept in the engine stand-in's PlayerPrefs file.
using System.IO;
using UnityEngine;
using Xunit;

public class Player_Pref_Tests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts on its own empty prefs file.
    /// </summary>
    public Player_Pref_Tests()
    {
        PlayerPrefs.Path = Path.GetTempFileName();
        PlayerPrefs.DeleteAll();
    }

    [Fact]
    public void Lives_never_go_below_zero_and_last_to_the_next_run()
    {
        // A file with no stored lives reads as 0.
        Assert.Equal(0, Player_Pref_Script.getLifeOfPlayer());
        Player_Pref_Script.IncreaseLifeOfPlayer(2);
        // Taking 5 from 2 stops at 0 instead of going negative.
        Player_Pref_Script.DiminishLifeOfPlayer(5);
        Assert.Equal(0, Player_Pref_Script.getLifeOfPlayer());
        Player_Pref_Script.IncreaseLifeOfPlayer(3);
        // The prefs file stores each entry as the key, a tab and the value, here 0 + 3 = 3.
        Assert.Contains(Player_Pref_Script.LIFE_OF_PLAYER + "\t3", File.ReadAllText(PlayerPrefs.Path));
    }

    [Fact]
    public void The_best_score_only_rises()
    {
        // The current score follows each set, but the best score keeps the highest value seen,
        // here 40.
        Player_Pref_Script.setCurrent_Score(40);
        Player_Pref_Script.setCurrent_Score(25);
        Assert.Equal(25, Player_Pref_Script.getCurrent_Score());
        Assert.Equal(40, Player_Pref_Script.getBest_Score());
    }

    [Fact]
    public void Level_one_is_unlocked_and_music_is_on_until_set()
    {
        // With nothing stored, level 1 counts as unlocked and both music switches read as on.
        Assert.Equal(1, Player_Pref_Script.getLevel());
        Assert.True(Player_Pref_Script.getBackgroundMusic());
        Assert.True(Player_Pref_Script.getMusic());
        Player_Pref_Script.setLevelFinish(6);
        // Both -1 and 0 read back as off.
        Player_Pref_Script.setBackgroundMuisc(-1);
        Player_Pref_Script.setMuisc(0);
        Assert.Equal(6, Player_Pref_Script.getLevel());
        Assert.False(Player_Pref_Script.getBackgroundMusic());
        Assert.False(Player_Pref_Script.getMusic());
    }
}
