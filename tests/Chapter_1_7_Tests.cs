// The first level of chapters 1-7 played from the menu to Scene_Finish.
using UnityEngine;
using Xunit;

/// <summary>
/// Plays the first level of chapters 1-7 through the Game host. Each test opens a level and plays
/// scripted drags or swaps found on the board. It watches a label or the host's view for the
/// chapter's effect, then checks that Scene_Finish opened and whether the level was won.
/// Move_From_Top swaps out the shared Params.MATRIX_BERRY for a moment, so that matrix must be put
/// back before anything else reads it.
/// </summary>
public class Chapter_1_7_Tests
{
    static string Move(int[] move)
    {
        // Turns a move {r1, c1, r2, c2} into a host command, e.g. {3, 2, 4, 2} becomes "drag 3 2 4
        // 2".
        return "drag " + string.Join(" ", move);
    }

    /// <summary>
    /// Plays the drags given, then swaps found on the board, until the label's text changes while
    /// the board is still open; returns that text (null when it never changed).
    /// </summary>
    static string Play_Until(string label, int moves, params string[] drags)
    {
        // Any change from this starting text ends the play, whatever the new value is.
        string start = Game.Text(label);
        for (int i = 0; i < moves && Game.Scene == "Scene_1"; i++)
        {
            // The given drags are used first, in order; after they run out, each move is a
            // line-making swap found on the current board.
            Game.Run(i < drags.Length ? drags[i] : Move(Game.Find_Move()));
            // Up to 60 polls of 0.1 s give each move about 6 s to change the label, and both loops
            // stop once the scene leaves Scene_1.
            for (int t = 0; t < 60 && Game.Scene == "Scene_1"; t++)
            {
                Game.Run("wait 0.1");
                if (Game.Text(label) != start)
                    return Game.Text(label);
            }
        }
        return null;
    }

    /// <summary>A swap that makes a line, scanning from the top row (Game.Find_Move on the board upside down).</summary>
    static int[] Move_From_Top()
    {
        Slot_Script[,] board = Params.MATRIX_BERRY, flipped = new Slot_Script[9, 9];
        // Row r is stored at row 8 - r, so Find_Move sees the board upside down while columns stay
        // the same.
        for (int r = 0; r < 9; r++)
            for (int c = 0; c < 9; c++)
                flipped[8 - r, c] = board[r, c];
        Params.MATRIX_BERRY = flipped;
        int[] move = Game.Find_Move();
        // The real matrix goes back before returning, otherwise every later lookup would read
        // mirrored rows.
        Params.MATRIX_BERRY = board;
        // Rows are mapped back, e.g. a move found on flipped rows 8 and 7 is real rows 0 and 1.
        return new[] { 8 - move[0], move[1], 8 - move[2], move[3] };
    }

    static void Finished(bool won)
    {
        // The wait gives the end of the level time to reach Scene_Finish before FINISH_STATUS is
        // read.
        Game.Run("wait 5");
        Assert.Equal("Scene_Finish", Game.Scene);
        Assert.Equal(won, Params.FINISH_STATUS);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void Chapter_1_a_special_berry_made_counts_down_the_buzz_goal()
    {
        Game.Open_Level(1);
        Assert.Equal("1", Game.Text("Condition_1"));
        Assert.Equal("0", Play_Until("Condition_1", 1, "drag 3 2 4 2"));
        Finished(true);
    }

    [Fact]
    public void Chapter_2_berries_of_the_worm_kind_are_collected()
    {
        Game.Open_Level(5);
        Assert.Contains(":Worm", Game_Host.View());
        Assert.Equal("3", Game.Text("Condition_1"));
        Assert.Equal("0", Play_Until("Condition_1", 5));
        Finished(true);
    }

    [Fact]
    public void Chapter_3_the_bomb_delivered_to_the_track_wins()
    {
        Game.Open_Level(9);
        Assert.Equal("10", Game.Text("Txt_Time"));
        Assert.Equal("0", Play_Until("Condition_1", 1, "drag 6 4 7 4"));
        Finished(true);
    }

    [Fact]
    public void Chapter_3_a_bomb_counting_down_to_zero_loses()
    {
        Game.Open_Level(9);
        Game.Run("drag 5 5 6 5", "wait 4");
        // Txt_Time must read 9 down to 1, one lower after each four-second move, before the last
        // move loses.
        for (int i = 9; i > 0; i--)
        {
            Assert.Equal(i.ToString(), Game.Text("Txt_Time"));
            Game.Run(Move(Move_From_Top()), "wait 4");
        }
        Finished(false);
    }

    [Fact]
    public void Chapter_4_clearing_dirty_berries_raises_the_water()
    {
        Game.Open_Level(13, 7);
        float water = GameObject.Find("Water_Image").transform.position.y;
        // One move must already lift the water image.
        Game.Play(1);
        Assert.True(GameObject.Find("Water_Image").transform.position.y > water);
        Game.Play(1);
        Game.Play(1);
        Finished(true);
    }

    [Fact]
    public void Chapter_5_snow_falls_turns_to_ice_and_clearing_the_ice_wins()
    {
        Game.Open_Level(17);
        Assert.Contains(":Snow", Game_Host.View());
        Game.Run("drag 7 4 7 5", "wait 5");
        Assert.Contains(":Ice", Game_Host.View());
        Game.Run("drag 6 5 7 5");
        Finished(true);
    }

    [Fact]
    public void Chapter_6_an_apple_comes_in_on_the_belt()
    {
        Game.Open_Level(21, 3);
        // Four in a line on the belt, found after the first move, make a special there; play goes on.
        Game.Set_Board("123456113", "345612341", "561234561", "123456123", "111163456", "561234561", "123456123", "345612345", "561234561");
        // The scripted drag is the first of at most five moves.
        Assert.Equal("0", Play_Until("Condition_1", 5, "drag 1 8 0 8"));
        Assert.NotNull(GameObject.Find("Apple(Clone)"));
        Finished(true);
    }

    [Fact]
    public void Chapter_7_strawberries_beside_the_cake_fill_it_and_it_flies_off()
    {
        Game.Open_Level(25, 4);
        Assert.Contains("Cake", Game_Host.View());
        Assert.Equal("0", Play_Until("Condition_1", 6));
        Finished(true);
    }
}
