// Scene_1, the board, through the host's scenes, on boards the player would see.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using LitJson;
using Xunit;

public class Board_Tests
{
    // No line and no move anywhere: each row steps by 1, each column by 2 (mod 6).
    static string[] Still = { "123456123", "345612345", "561234561", "123456123", "345612345", "561234561", "123456123", "345612345", "561234561" };

    static string[] With(params string[] rows)
    {
        // One move is left on the top right, away from the rows the tests play in.
        string[] board = (string[])Still.Clone();
        board[0] = "123456113";
        board[1] = "345612341";
        for (int i = 0; i < rows.Length; i += 2)
            board[int.Parse(rows[i])] = rows[i + 1];
        return board;
    }

    static int[] Capacities()
    {
        return GameObject.Find("BASKET ALL").GetComponent<Grid_Basket_Script>().lstBasket
            .Select(s => s.transform.childCount == 0 ? -1 : s.transform.GetChild(0).GetComponent<Basket_Script>().Capacity).ToArray();
    }

    static void Baskets(int capacity)
    {
        foreach (GameObject slot in GameObject.Find("BASKET ALL").GetComponent<Grid_Basket_Script>().lstBasket)
            slot.transform.GetChild(0).GetComponent<Basket_Script>().Capacity = capacity;
    }

    static bool Full()
    {
        for (int r = 0; r < 9; r++)
            for (int c = 0; c < 9; c++)
                if (Game.Berry(r, c) == null || Game.Berry(r, c).ID < 1)
                    return false;
        return true;
    }

    [Fact]
    public void Loading_a_level_builds_its_chapter_board_mission_and_guide()
    {
        Game.Open_Level(1);
        Assert.Equal("Level 1", Game.Text("Txt_Level"));
        Assert.NotNull(GameObject.Find("Chap_1(Clone)").GetComponent<Chap_1>());
        Assert.Equal(MySetting.CURRENT_LEVEL.Condition_Win, Game.Text("Condition_1"));
        Assert.Equal(120, Params.TABLE_PERCENTAGE.Count);
        Assert.Equal(81, GameObject.Find("MATRIX").transform.childCount);
        Assert.Null(GameObject.Find("Panel_Guide(Clone)"));

        // Level 1's fixed pattern: one kind of berry per key.
        JsonData pattern = MySetting.CURRENT_LEVEL.Array_Berry_Init;
        var kinds = new System.Collections.Generic.Dictionary<int, int>();
        for (int r = 0; r < 9; r++)
            for (int c = 0; c < 9; c++)
            {
                int key = (int)pattern[r][c], id = Game.Berry(r, c).ID, known;
                Assert.True(!kinds.TryGetValue(key, out known) || known == id);
                kinds[key] = id;
            }
        Assert.Equal(kinds.Count, kinds.Values.Distinct().Count());

        // A random board has no ready-made line; the guide shows on levels 1, 5, 9 ... only.
        Game.Open_Level(4, 7);
        Assert.Null(GameObject.Find("Close_Guide"));
        Assert.Null(GameObject.Find("Close_Guide"));
        for (int r = 0; r < 9; r++)
            for (int c = 0; c < 7; c++)
            {
                Assert.False(Game.Berry(r, c).ID == Game.Berry(r, c + 1).ID && Game.Berry(r, c).ID == Game.Berry(r, c + 2).ID);
                Assert.False(Game.Berry(c, r).ID == Game.Berry(c + 1, r).ID && Game.Berry(c, r).ID == Game.Berry(c + 2, r).ID);
            }
        Game.Start(1, Player_Pref_Script.LEVEL_FINISHED, 1);
        Game.Run("wait 1", "tap Icon_1", "wait 1");
        Assert.NotNull(GameObject.Find("Close_Guide"));
        Game.Run("tap Close_Guide");
        Assert.Null(GameObject.Find("Close_Guide"));
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void A_swap_that_makes_a_line_clears_it_into_the_baskets_and_refills_the_board()
    {
        // A long drag swaps with the neighbour only, also after a drag let go off the board.
        Game.Open_Level(4, 3);
        Game.Set_Board(With("8", "441434561"));
        Params.MATRIX_BERRY[4, 4].OnBeginDrag(new PointerEventData(Params.MATRIX_BERRY[4, 4].gameObject));
        Params.MATRIX_BERRY[4, 4].OnEndDrag(new PointerEventData(Params.MATRIX_BERRY[4, 4].gameObject));
        Game.Run("drag 8 3 8 0", "wait 4");
        Assert.Equal(new[] { 11, 11, 11, 12, 12, 12, 12, 12, 12 }, Capacities());
        Assert.True(Full());
        Assert.False(Control_Matrix_Script._LOCK_MOVE);

        // A swap that makes no line goes back.
        Game.Set_Board(Still);
        Game.Run("drag 4 4 4 5", "wait 2");
        Assert.Equal(1, Game.Berry(4, 4).ID);
        Assert.Equal(2, Game.Berry(4, 5).ID);
        Assert.False(Control_Matrix_Script._LOCK_MOVE);

        // A locked cell refuses.
        Game.Set_Board(With("8", "441434561"));
        Params.MATRIX_BERRY[8, 2].IsLock = true;
        Game.Run("drag 8 3 8 2", "wait 2");
        Assert.Equal(4, Game.Berry(8, 3).ID);
        Assert.Equal(new[] { 11, 11, 11, 12, 12, 12, 12, 12, 12 }, Capacities());
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void Four_in_a_line_L_shapes_and_five_make_special_berries_that_clear_more()
    {
        // Four in a row: a line clearer; cleared in a line along its row, it clears the whole row.
        Game.Open_Level(4, 5);
        Baskets(100);
        Game.Set_Board(With("7", "344612345", "8", "441434561"));
        Game.Run("drag 7 2 8 2", "wait 4");
        Assert.Equal(1, Game.Berry(8, 2).Level);
        Game.Set_Board(With("7", "341612345", "8", "41.534561"));
        int[] before = Capacities();
        Game.Run("drag 7 1 8 1", "wait 4");
        Assert.All(Enumerable.Range(0, 9), c => Assert.True(Capacities()[c] < before[c]));

        // An L: a 3 x 3 clearer; swapped with a line clearer, both fire.
        Game.Open_Level(4, 12);
        Baskets(100);
        Game.Set_Board(With("6", "126456123", "7", "346612345", "8", "661634561"));
        Game.Run("drag 8 3 8 2", "wait 4");
        Assert.Equal(2, Game.Berry(8, 2).Level);
        Game.Berry(8, 3).Level_Up(1);
        before = Capacities();
        Game.Run("drag 8 3 8 2", "wait 5");
        Assert.Equal(9, before[2] - Capacities()[2]);
        Assert.True(before[3] - Capacities()[3] >= 2 && before[4] - Capacities()[4] >= 2);

        // Five: clears every berry of the kind it is swapped with.
        Game.Open_Level(4, 5);
        Baskets(100);
        Game.Set_Board(With("7", "342612345", "8", "221223561"));
        Game.Run("drag 7 2 8 2", "wait 4");
        Assert.Equal(3, Game.Berry(8, 2).Level);
        int kind = Game.Berry(7, 2).ID, count = 0;
        for (int r = 0; r < 9; r++)
            for (int c = 0; c < 9; c++)
                if (Game.Berry(r, c).ID == kind)
                    count++;
        before = Capacities();
        Game.Run("drag 8 2 7 2", "wait 2.5");
        Assert.True(before.Sum() - Capacities().Sum() >= count);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void A_full_basket_leaves_the_rest_close_up_and_with_none_left_the_game_is_lost()
    {
        Game.Open_Level(4, 4);
        Baskets(1);
        Game.Set_Board(With("7", "344612345", "8", "441434561"));
        Game.Run("drag 7 2 8 2", "wait 4");
        Assert.Equal(new[] { -1, -1, 1, 1, 1, 1, 1, -1, -1 }, Capacities());

        // Without a basket below, a berry falls away; the line clearer's row fills every basket left.
        Game.Set_Board(With("7", "341612345", "8", "41.534561"));
        Game.Run("drag 7 1 8 1", "wait 3");
        Assert.Equal("You Has No Basket \nGAME OVER", Game.Text("Txt_Bulletin"));
        Game.Run("wait 3");
        Assert.Equal("Scene_Finish", Game.Scene);
        Assert.False(Params.FINISH_STATUS);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void With_no_move_left_the_game_is_over()
    {
        Game.Open_Level(4, 3);
        Game.Set_Board(Still);
        Game.Set_Board(".........", ".........", ".........", ".........", ".........", ".........", ".........", "344612345", "441234561");
        Game.Run("drag 7 2 8 2");
        Game.Run("wait 3");
        Assert.Equal("You Can't Move \nGAME OVER ", Game.Text("Txt_Bulletin"));
        Game.Run("wait 3");
        Assert.Equal("Scene_Finish", Game.Scene);
        Assert.Empty(Player.Errors);
    }

    /// <summary>The cell of the view's hint line; it must name one the player can move.</summary>
    static void Hinted_Cell_Can_Move()
    {
        string view = Game.Run("show");
        Assert.Contains("hint: ", view);
        int[] cell = view.Substring(view.IndexOf("hint: ") + 6).Trim().Split(' ').Select(int.Parse).ToArray();
        Assert.NotNull(Game.Find_Move(cell[0], cell[1]));
    }

    [Fact]
    public void An_idle_board_hints_a_playable_cell_every_two_seconds()
    {
        Game.Open_Level(1);
        Game.Run("wait 3");
        Hinted_Cell_Can_Move();
        // After a move the hints are those of the new board.
        Game.Open_Level(4, 6);
        Game.Set_Board(With("7", "344612345", "8", "441234561"));
        Game.Run("drag 7 2 8 2", "wait 4.5");
        Hinted_Cell_Can_Move();
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void Winning_the_mission_opens_the_finish_scene_as_won()
    {
        Game.Open_Level(1);
        Game.Run("drag 3 2 4 2", "wait 5");
        Assert.Equal("Scene_Finish", Game.Scene);
        Assert.True(Params.FINISH_STATUS);
        Assert.Empty(Player.Errors);
    }
}
