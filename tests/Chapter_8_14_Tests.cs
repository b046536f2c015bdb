// Chapters 8-14: each chapter's first level played from the menu to Scene_Finish won, watching the
// mission counter as the chapter counts it.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class Chapter_8_14_Tests
{
    static IEnumerable<T> On_Berries<T>(Func<Berry_Script, T> pick)
    {
        return Params.MATRIX_BERRY.Cast<Slot_Script>().Where(s => s.transform.childCount > 0)
            .Select(s => s.transform.GetChild(0).GetComponent<Berry_Script>()).Where(b => b != null).Select(pick);
    }

    /// <summary>A swap making a line through a berry that want picks (berry, row, column); null when none.</summary>
    static Func<int[]> Line_Through(Func<Berry_Script, int, int, bool> want)
    {
        return () =>
        {
            Slot_Script[,] m = Params.MATRIX_BERRY;
            Berry_Script[,] b = new Berry_Script[9, 9];
            foreach (Slot_Script s in m)
                b[s.getX, s.getY] = s.IsLock || s.transform.childCount == 0 ? null : s.transform.GetChild(0).GetComponent<Berry_Script>();
            for (int r = 0; r < 9; r++)
                for (int c = 0; c < 9; c++)
                    foreach (int[] move in new[] { new[] { r, c, r, c + 1 }, new[] { r, c, r + 1, c } })
                    {
                        if (move[2] > 8 || move[3] > 8 || !m[r, c].IsMove || !m[move[2], move[3]].IsMove || b[r, c] == null || b[move[2], move[3]] == null)
                            continue;
                        Swap(b, move);
                        bool found = Line(b, r, c).Concat(Line(b, move[2], move[3])).Any(p => want(b[p[0], p[1]], p[0], p[1]));
                        Swap(b, move);
                        if (found)
                            return move;
                    }
            return null;
        };
    }

    static void Swap(Berry_Script[,] b, int[] move)
    {
        Berry_Script a = b[move[0], move[1]];
        b[move[0], move[1]] = b[move[2], move[3]];
        b[move[2], move[3]] = a;
    }

    /// <summary>The cells of the lines of three or more through (r, c).</summary>
    static IEnumerable<int[]> Line(Berry_Script[,] b, int r, int c)
    {
        Func<int, int, bool> same = (i, j) => i >= 0 && j >= 0 && i < 9 && j < 9 && b[i, j] != null && b[i, j].ID == b[r, c].ID;
        foreach (int[] d in new[] { new[] { 0, 1 }, new[] { 1, 0 } })
        {
            int lo = 0, hi = 0;
            while (same(r + (lo - 1) * d[0], c + (lo - 1) * d[1])) lo--;
            while (same(r + (hi + 1) * d[0], c + (hi + 1) * d[1])) hi++;
            for (int k = lo; hi - lo >= 2 && k <= hi; k++)
                yield return new[] { r + k * d[0], c + k * d[1] };
        }
    }

    /// <summary>Plays line-making swaps, noting each new value the counter shows, until the level is won.</summary>
    static List<string> Play(int moves, Func<string> counter, Func<int[]> find = null)
    {
        List<string> seen = new List<string> { counter() };
        for (int i = 0; i < moves && Game.Scene == "Scene_1"; i++)
        {
            int[] move = (find != null ? find() : null) ?? Game.Find_Move();
            if (move == null)
                break;
            Game.Run("drag " + string.Join(" ", move));
            for (int k = 0; k < 40 && Game.Scene == "Scene_1"; k++)
            {
                Game.Run("wait 0.1");
                string now = Game.Scene == "Scene_1" ? counter() : null;
                if (now != null && now != seen[seen.Count - 1])
                    seen.Add(now);
            }
        }
        Game.Run("wait 4");
        Assert.Equal("Scene_Finish", Game.Scene);
        Assert.True(Params.FINISH_STATUS);
        Assert.Empty(Player.Errors);
        return seen;
    }

    /// <summary>The mission board counts down one by one from the level's goal to 0.</summary>
    static void Counts_Down(int level, int moves, Func<int[]> find = null, int seed = 1)
    {
        Game.Open_Level(level, seed);
        List<string> seen = Play(moves, () => Game.Text("Condition_1"), find);
        Assert.Equal(Enumerable.Range(0, int.Parse(seen[0]) + 1).Reverse().Select(n => n.ToString()), seen);
    }

    [Fact]
    public void Chapter_8_a_sale_badge_at_50_percent_counts() { Counts_Down(29, 20, seed: 5); }

    [Fact]
    public void Chapter_9_kind_6_beside_the_blender_is_blended() { Counts_Down(33, 20); }

    [Fact]
    public void Chapter_10_the_bud_cleared_flowers() { Counts_Down(37, 20, Line_Through((b, r, c) => b.Level == 1)); }

    [Fact]
    public void Chapter_11_clearing_spreads_the_solvent_until_no_mayonnaise_is_left()
    {
        Game.Open_Level(41, 1);
        List<string> left = Play(30, () => On_Berries(b => b.my_Mayonaise != Mayonaise_Status.SLOVENT).Count(m => m).ToString());
        Assert.Equal("81", left[0]);
        Assert.Equal("0", left[left.Count - 1]);
    }

    /// <summary>Lines in the box's columns bring new berries down through it.</summary>
    [Fact]
    public void Chapter_12_a_box_of_four_certified_berries_closes_and_flies_off() { Counts_Down(45, 30, Line_Through((b, r, c) => c == 3 || c == 4)); }

    [Fact]
    public void Chapter_13_a_bagged_berry_cleared_frees_its_bag() { Counts_Down(49, 30, Line_Through((b, r, c) => b.myChild != null)); }

    /// <summary>Letters of cleared berries pass to the new berries of their column; seed 3 draws no BERRY at the start.</summary>
    [Fact]
    public void Chapter_14_BERRY_spelled_in_neighbouring_cells_wins()
    {
        Game.Open_Level(53, 3);
        List<string> letters = Play(20, () => On_Berries(b => b.myChild).Count(c => c != null).ToString());
        Assert.Equal("36", letters[0]);
        Assert.Equal("36", letters[letters.Count - 1]);
    }
}
