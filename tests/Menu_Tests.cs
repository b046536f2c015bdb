// Scene_Menu through the host: the daily lives from the time service, the book stack,
// choosing a level, five turns for a video and the circling berries.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Menu_Tests
{
    [Fact]
    public void Opening_the_menu_gives_the_first_day_ten_lives_and_moves_to_the_unlocked_chapter()
    {
        // No date log is stored, so this counts as the first day and gives 10 lives. Level 9 lies
        // in chapter (9 - 1) / 4 + 1 = 3, whose first icon shows 9.
        Game.Start(1, Player_Pref_Script.LEVEL_FINISHED, 9);
        Game.Run("wait 1");
        Assert.Equal(10, Player_Pref_Script.getLifeOfPlayer());
        Assert.Equal("10", Game.Text("Txt_Life"));
        Assert.Equal("3", Game.Text("Number Chapter"));
        Assert.Equal("9", Game.Text("NUM_1"));
        Assert.True(GameObject.Find("Book_3").activeSelf);
        // GameObject.Find returns only active objects, so null means book 1 is no longer shown.
        Assert.Null(GameObject.Find("Book_1"));
        Assert.Equal(84, Params.Max_Level);
        Assert.NotEqual("", Player_Pref_Script.getDateLog());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void A_later_day_adds_five_lives_the_same_day_none_and_no_answer_leaves_them()
    {
        // A log two days old adds five lives to the stored three, giving 8, and the log is moved
        // to today.
        Game.Start(1, Player_Pref_Script.LIFE_OF_PLAYER, 3, Player_Pref_Script.DATE_LOG, DateTime.Now.AddDays(-2).ToString());
        Game.Run("wait 1");
        Assert.Equal(8, Player_Pref_Script.getLifeOfPlayer());
        Assert.Equal(DateTime.Now.Date, DateTime.Parse(Player_Pref_Script.getDateLog()).Date);

        Game.Start(1, Player_Pref_Script.LIFE_OF_PLAYER, 3, Player_Pref_Script.DATE_LOG, DateTime.Now.AddHours(-1).ToString());
        Game.Run("wait 1");
        Assert.Equal(3, Player_Pref_Script.getLifeOfPlayer());

        // A local port that gives no answer makes the date fetch fail. Then current_date stays
        // DateTime.MinValue, the lives stay 3 and no date is logged.
        Environment.SetEnvironmentVariable("TIME_SERVICE_URL", "http://127.0.0.1:9/");
        try
        {
            Game.Start(1, Player_Pref_Script.LIFE_OF_PLAYER, 3);
            Game.Run("wait 1");
        }
        finally
        {
            // Cleared in finally so later tests reach the usual time service even if the run
            // throws.
            Environment.SetEnvironmentVariable("TIME_SERVICE_URL", null);
        }
        Assert.Equal(DateTime.MinValue, TimeZone_Script.current_date);
        Assert.Equal(3, Player_Pref_Script.getLifeOfPlayer());
        Assert.Equal("", Player_Pref_Script.getDateLog());
    }

    [Fact]
    public void Browsing_numbers_each_book_and_greys_the_levels_past_the_unlocked_one()
    {
        Game.Start(1, Player_Pref_Script.LEVEL_FINISHED, 6);
        Game.Run("wait 1");
        Assert.Equal("2", Game.Text("Number Chapter"));
        // With level 6 unlocked the menu opens on chapter 2. A second Previous on chapter 1 leaves
        // it there, so browsing stops at the first book.
        Game.Run("tap Button_Previous", "wait 0.5");
        Assert.Equal("1", Game.Text("Number Chapter"));
        Assert.Equal("1", Game.Text("NUM_1"));
        Game.Run("tap Button_Previous", "wait 0.5");
        Assert.Equal("1", Game.Text("Number Chapter"));
        Game.Run("tap Button_Next", "tap Button_Next", "wait 0.5");
        Assert.Equal("3", Game.Text("Number Chapter"));
        Assert.Equal("12", Game.Text("NUM_4"));
        // Chapter 3's first icon is level 9, which is past the unlocked 6. Its red channel is
        // dimmed to about 0.663, while level 6 (Icon_2 of book 2) keeps full colour.
        Assert.Equal(0.663f, GameObject.Find("Icon_1").GetComponent<Image>().color.r, 3);
        Game.Run("tap Button_Previous", "wait 0.5");
        GameObject book = GameObject.Find("Book_2");
        Assert.Equal("Icon_2", book.transform.GetChild(3).name);
        Assert.Equal(1f, book.transform.GetChild(3).GetComponent<Image>().color.r);
        Assert.Equal(0.663f, book.transform.GetChild(5).GetComponent<Image>().color.r, 3);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void An_unlocked_level_spends_a_life_and_opens_a_locked_one_shows_the_message()
    {
        Game.Start(1, Player_Pref_Script.LEVEL_FINISHED, 2);
        // Level 3 is locked with 2 unlocked. Its tap shows a message for under half a second and
        // spends no life.
        Game.Run("wait 1", "tap Icon_3");
        Assert.True(GameObject.Find("Messenger_Dialog").activeSelf);
        Game.Run("wait 0.5");
        Assert.Null(GameObject.Find("Messenger_Dialog"));
        Assert.Equal(10, Player_Pref_Script.getLifeOfPlayer());
        Game.Run("tap Icon_2", "wait 0.5");
        Assert.Equal("Scene_1", Game.Scene);
        Assert.Equal(2, Scene_1_Manager.LEVEL_LOAD);
        Assert.Equal(9, Player_Pref_Script.getLifeOfPlayer());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void With_no_lives_a_video_gives_five_turns_and_the_board_closes()
    {
        // The date log is today, so no daily lives are added and the player stays at zero.
        Game.Start(1, Player_Pref_Script.LIFE_OF_PLAYER, 0, Player_Pref_Script.DATE_LOG, DateTime.Now.ToString());
        Game.Run("wait 1", "tap Icon_1");
        Assert.Equal("Scene_Menu", Game.Scene);
        Assert.NotNull(GameObject.Find("Board_Dialog_Out_Turn"));
        Game.Run("tap Button_Get_Turn");
        Assert.Equal(5, Player_Pref_Script.getLifeOfPlayer());
        Assert.Equal("5", Game.Text("Txt_Life"));
        Assert.Equal("You Received 5 Turns", Game.Text("Txt_Received"));
        // After the reward the Get_Turn button is gone, and the whole board closes on its own
        // within two seconds.
        Assert.Null(GameObject.Find("Button_Get_Turn"));
        Game.Run("wait 2");
        Assert.Null(GameObject.Find("Board_Dialog_Out_Turn"));

        Game.Start(1, Player_Pref_Script.LIFE_OF_PLAYER, 0, Player_Pref_Script.DATE_LOG, DateTime.Now.ToString());
        // The close button also dismisses the board without a reward.
        Game.Run("wait 1", "tap Icon_1", "tap Button_Close_Board");
        Assert.Null(GameObject.Find("Board_Dialog_Out_Turn"));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void The_menu_berries_circle_along_the_paths_lap_after_lap()
    {
        Game.Start();
        // After 3.2 s the first berry sits at the end of Path_1. Three seconds later it sits at
        // the end of Path_2, while berry 5 has reached the end of Path_1, within 0.05 units.
        Game.Run("wait 3.2");
        Vector3[] path_1 = iTweenPath.GetPath("Path_1"), path_2 = iTweenPath.GetPath("Path_2");
        Assert.True(Vector3.Distance(path_1[path_1.Length - 1], GameObject.Find("Circle_Berry_1").transform.position) < 0.05f);
        Game.Run("wait 3");
        Assert.True(Vector3.Distance(path_2[path_2.Length - 1], GameObject.Find("Circle_Berry_1").transform.position) < 0.05f);
        Assert.True(Vector3.Distance(path_1[path_1.Length - 1], GameObject.Find("Circle_Berry_5").transform.position) < 0.05f);
        Assert.Empty(Player.Errors);
    }
}
