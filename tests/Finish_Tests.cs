// Scene_Finish through the host: after a won and a lost level.
using UnityEngine;
using Xunit;

public class Finish_Tests
{
    [Fact]
    public void A_win_adds_a_life_unlocks_the_next_level_and_Next_level_opens_it()
    {
        // Opening level 1 from the menu spends one of the ten lives, leaving 9.
        Game.Open_Level(1);
        // On the seed-1 board, one swap from row 3 to row 4 in column 2 finishes level 1. The wait
        // covers the falling berries and the scene change.
        Game.Run("drag 3 2 4 2", "wait 5");
        Assert.Equal("Scene_Finish", Game.Scene);
        Assert.Equal("Level Complete", Game.Text("Txt_Win"));
        Assert.Null(GameObject.Find("Panel_Lost"));
        // Ten again means the win gave back the life spent on opening the level. The unlocked
        // level also moves up to 2.
        Assert.Equal(10, Player_Pref_Script.getLifeOfPlayer());
        Assert.Equal(2, Player_Pref_Script.getLevel());
        Game.Run("tap Next_Level", "wait 0.5");
        Assert.Equal("Scene_1", Game.Scene);
        Assert.Equal("Level 2", Game.Text("Txt_Level"));
        // Next_Level spends a life the same way the menu does.
        Assert.Equal(9, Player_Pref_Script.getLifeOfPlayer());

        // Past the last level, Next level goes back to the menu.
        Params.FINISH_STATUS = true;
        // Loading Scene_Finish directly as a win, with LEVEL_LOAD one below Params.Max_Level, is
        // the case in which Next_Level returns to the menu instead of opening a level.
        Scene_1_Manager.LEVEL_LOAD = Params.Max_Level - 1;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Finish");
        Game.Run("wait 0.5", "tap Next_Level", "wait 0.5");
        Assert.Equal("Scene_Menu", Game.Scene);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void A_loss_offers_replay_for_a_life_or_the_get_turn_board_and_the_menu()
    {
        // Starts at level 4 with seed 3 and two lives, and opening the level leaves one.
        Game.Open_Level(4, 3, 2);
        // Swapping rows 7 and 8 in column 2 turns the bottom row's "44" into three 4s. So the move
        // makes a line, yet the level still ends lost.
        Game.Set_Board("123456123", "345612345", "561234561", "123456123", "345612345", "561234561", "123456123", "344612345", "441234561");
        Game.Run("drag 7 2 8 2", "wait 7");
        Assert.Equal("Scene_Finish", Game.Scene);
        Assert.Equal("Level Failed", Game.Text("Txt_Lost"));
        // With a life left, the loss offers Replay directly and shows no get-turn board.
        Assert.Null(GameObject.Find("Board_Dialog_Get_Turn"));
        Assert.Equal(4, Player_Pref_Script.getLevel());
        Game.Run("tap Replay", "wait 0.5");
        Assert.Equal("Level 4", Game.Text("Txt_Level"));
        // Two lives minus the opening and the replay leave 0.
        Assert.Equal(0, Player_Pref_Script.getLifeOfPlayer());

        // Reloading the lost finish scene with no lives makes Replay show the get-turn board
        // instead of opening the level.
        Params.FINISH_STATUS = false;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Finish");
        Game.Run("wait 0.5", "tap Replay");
        Assert.Equal("Scene_Finish", Game.Scene);
        Assert.NotNull(GameObject.Find("Board_Dialog_Get_Turn"));
        Game.Run("tap Button_Get_Turn");
        Assert.Equal(5, Player_Pref_Script.getLifeOfPlayer());
        Assert.Equal("You Received 5 Turns", Game.Text("Txt_Received"));
        Game.Run("tap Menu", "wait 1");
        Assert.Equal("Scene_Menu", Game.Scene);
        Assert.Equal("5", Game.Text("Txt_Life"));
        Assert.Empty(Player.Errors);
    }
}
