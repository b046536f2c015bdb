// Settings and help, in the game and in the menu, through the host.
using UnityEngine;
using Xunit;

public class Setting_Tests
{
    static string Board()
    {
        string view = Game.Run("show");
        // The cells only: the pressed berry's "isSelect" may add a hint line below them.
        return view.Substring(view.IndexOf("board"), view.IndexOf("baskets") - view.IndexOf("board"));
    }

    [Fact]
    public void Escape_opens_the_settings_and_locks_moves_until_closed()
    {
        Game.Open_Level(2);
        // Escape slides the settings panel to y 0 and locks moves.
        Game.Run("key Escape", "wait 0.5");
        GameObject panel = GameObject.Find("Panel_Setting");
        Assert.Equal(0f, panel.transform.position.y, 3);
        Assert.True(Control_Matrix_Script._LOCK_MOVE);
        string before = Board();
        int[] move = Game.Find_Move();
        // A swap that would make a line leaves the board text unchanged while the panel is open.
        Game.Run("drag " + string.Join(" ", move), "wait 1");
        Assert.Equal(before, Board());
        Game.Run("tap Button_Close_Setting", "wait 0.5");
        // Closing moves the panel back to y 10 and unlocks moves, and Button_Setting reopens it
        // like Escape.
        Assert.Equal(10f, panel.transform.position.y, 3);
        Assert.False(Control_Matrix_Script._LOCK_MOVE);
        Game.Run("tap Button_Setting", "wait 0.5");
        Assert.Equal(0f, panel.transform.position.y, 3);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void Music_and_effects_switch_off_and_on_and_are_saved()
    {
        Game.Start();
        Game.Run("wait 1");
        AudioSource menu = GameObject.Find("Menu_Music").GetComponent<AudioSource>();
        AudioSource effects = GameObject.Find("Effect_Source").GetComponent<AudioSource>();
        Assert.True(menu.isPlaying);
        Game.Run("tap Button_Setting", "wait 0.5", "tap Button_Background_Music");
        Assert.False(menu.isPlaying);
        Assert.False(Player_Pref_Script.getBackgroundMusic());
        Game.Run("tap Button_Music");
        Assert.False(Player_Pref_Script.getMusic());
        // Turning effects back on adds no play to Effect_Source by itself.
        int played = effects.playCount;
        Game.Run("tap Button_Music");
        Assert.Equal(played, effects.playCount);
        Game.Run("tap Button_Background_Music");
        Assert.True(menu.isPlaying);
        Assert.True(Player_Pref_Script.getBackgroundMusic());

        // In the game the game's own track plays, and nothing sounds while both are off.
        Game.Run("tap Button_Close_Setting", "wait 0.5", "tap Icon_1", "wait 1");
        // Opening a level starts the game's own track and stops the menu track.
        Assert.True(GameObject.Find("Back_Ground_Music").GetComponent<AudioSource>().isPlaying);
        Assert.False(menu.isPlaying);
        // Closes the guide, then switches off both background music and effects from the in-game
        // settings.
        Game.Run("tap Close_Guide", "key Escape", "wait 0.5", "tap Button_Background_Music", "tap Button_Music", "tap Button_Close_Setting", "wait 0.5");
        Assert.False(GameObject.Find("Back_Ground_Music").GetComponent<AudioSource>().isPlaying);
        played = effects.playCount;
        // One swap is played, and the level may or may not end. Either way no effect may sound
        // while effects are off.
        Assert.True(Game.Play(1) || Game.Scene == "Scene_1");
        Assert.Equal(played, effects.playCount);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void Help_steps_forward_and_back_with_wrap_around_and_closes()
    {
        Game.Open_Level(2);
        Game.Run("key Escape", "wait 0.5", "tap Button_Help", "wait 0.5");
        Assert.Equal("Help 1 / 3", Game.Text("Tep_1"));
        Assert.Null(GameObject.Find("Tep_2"));
        // Prev on page 1 wraps to page 3, and two Nexts from 3 go through 1 to 2. Only the current
        // page is active.
        Game.Run("tap Help_Prev");
        Assert.Equal("Help 3 / 3", Game.Text("Tep_3"));
        Assert.Null(GameObject.Find("Tep_1"));
        Game.Run("tap Help_Next", "tap Help_Next");
        Assert.Equal("Help 2 / 3", Game.Text("Tep_2"));
        Assert.True(Control_Matrix_Script._LOCK_MOVE);
        Game.Run("tap Help_Exit");
        // The help panel is an instantiated clone. After Help_Exit no active copy remains and
        // moves are unlocked.
        Assert.Null(GameObject.Find("Panel_Help(Clone)"));
        Assert.False(Control_Matrix_Script._LOCK_MOVE);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void Home_goes_back_to_the_menu()
    {
        Game.Open_Level(2);
        Game.Run("key Escape", "wait 0.5", "tap Button_Home", "wait 1");
        Assert.Equal("Scene_Menu", Game.Scene);
        // Level 2 lies in chapter 1, so the menu reopens on book 1.
        Assert.Equal("1", Game.Text("Number Chapter"));
        Assert.Empty(Player.Errors);
    }
}
