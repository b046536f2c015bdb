// Chapters 15-21: each chapter's first level played from the menu to its end (snails, bugs,
// ladybirds, spiders and webs, both together, letters to collect, butterflies).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class Chapter_15_21_Tests
{
    static GameObject Child(int r, int c)
    {
        Transform slot = Params.MATRIX_BERRY[r, c].transform;
        return slot.childCount > 0 ? slot.GetChild(0).gameObject : null;
    }

    static int[][] All()
    {
        return Enumerable.Range(0, 81).Select(i => new[] { i / 9, i % 9 }).ToArray();
    }

    /// <summary>The cells whose berry carries something named `name...`.</summary>
    static int[][] Cells(string name)
    {
        return All().Where(p =>
        {
            GameObject child = Child(p[0], p[1]);
            Berry_Script berry = child == null ? null : child.GetComponent<Berry_Script>();
            return berry != null && berry.myChild != null && berry.myChild.name.StartsWith(name);
        }).ToArray();
    }

    /// <summary>
    /// A swap whose line takes the berry carrying `name`, else the nearest one that changes its
    /// neighbours (cells below it count by their column only, as clearing them makes it fall); for
    /// a creature on a locked cell, the nearest berry above it in its column (flying past it to the
    /// basket). Null when none.
    /// </summary>
    static int[] Toward(string name)
    {
        return Cells(name).SelectMany(p => All().Where(q => !Params.MATRIX_BERRY[p[0], p[1]].IsLock || q[1] == p[1] && q[0] < p[0])
                .OrderBy(q => Math.Abs(q[1] - p[1]) + Math.Max(0, p[0] - q[0])))
            .Select(q => Game.Find_Move(q[0], q[1])).FirstOrDefault(m => m != null);
    }

    /// <summary>Plays swaps toward the first of `targets` found until the level ends; the highest count `counter` showed before a move.</summary>
    static int Play(int moves, Text counter, params string[] targets)
    {
        int most = 0;
        Assert.True(Game.Play(moves, () =>
        {
            most = counter == null ? 0 : Math.Max(most, int.Parse(counter.text));
            return targets.Select(Toward).FirstOrDefault(m => m != null) ?? Game.Find_Move();
        }));
        return most;
    }

    static T On<T>(int r, int c) where T : Component
    {
        return Child(r, c).GetComponent<Berry_Script>().myChild.GetComponent<T>();
    }

    /// <summary>Opens the level from the menu; its mission counter Condition_1 (null when the board has none).</summary>
    static Text Open(int level, int seed)
    {
        Params.FINISH_STATUS = false;
        Game.Open_Level(level, seed);
        Game.Run("wait 2");
        GameObject found = GameObject.Find("Condition_1");
        return found == null ? null : found.GetComponent<Text>();
    }

    /// <summary>Won: Scene_Finish with its win panel, and the counters (kept from the board) at 0.</summary>
    static void Won(params Text[] counters)
    {
        Assert.Equal("Scene_Finish", Game.Scene);
        Assert.True(Params.FINISH_STATUS);
        Assert.NotNull(Game.Text("Txt_Win"));
        foreach (Text counter in counters)
            Assert.Equal("0", counter.text);
        Assert.Empty(Player.Errors);
    }

    [Fact]
    public void Chapter_15_a_snail_crawled_to_the_bottom_row_counts()
    {
        Text counter = Open(57, 1);
        Assert.Equal("Snail", Child(8, 4).tag);
        Assert.Equal(1, Play(3, counter));
        Won(counter);
    }

    [Fact]
    public void Chapter_16_bugs_spread_up_until_all_are_cleared()
    {
        Text counter = Open(61, 1);
        Assert.Single(Cells("Bug"));
        Assert.True(Play(12, counter, "Bug") > 1);
        Won(counter);
    }

    [Fact]
    public void Chapter_17_berries_flying_past_wear_the_ladybird_down()
    {
        Text counter = Open(65, 1);
        LadyBird_Script bird = On<LadyBird_Script>(7, 4);
        Assert.Equal(1, Play(10, counter, "LadyB"));
        Assert.Equal(0, bird.heath);
        Won(counter);
    }

    [Fact]
    public void Chapter_18_the_spider_spins_webs_until_worn_down()
    {
        Text counter = Open(69, 1);
        Spider_Script spider = On<Spider_Script>(7, 6);
        Assert.True(Play(10, counter, "Spider", "Wel") > 1);
        Assert.Equal(0, spider.heath);
        Won(counter);
    }

    [Fact]
    public void Chapter_19_webs_and_breeding_ladybirds_counted_apart()
    {
        Text webs = Open(73, 1), birds = GameObject.Find("Condition_2").GetComponent<Text>();
        Assert.Equal("1", webs.text);
        Assert.True(Play(12, birds, "Wel", "LadyB") > 1);
        Won(webs, birds);
    }

    [Fact]
    public void Chapter_20_letters_cleared_fill_the_mission_board()
    {
        Open(77, 1);
        Char_Berry_Script[] slots = GameObject.Find("Board_Letters(Clone)").transform.Cast<Transform>().Select(t => t.GetComponent<Char_Berry_Script>()).ToArray();
        Assert.Equal(27, Cells("Char").Length);
        Play(15, null, "Char");
        Assert.All(slots, s => Assert.True(s.Status()));
        Won();
    }

    [Fact]
    public void Chapter_21_a_cleared_butterfly_counts_down()
    {
        Text counter = Open(81, 1);
        Assert.Equal(10, Cells("Butte").Length);
        Play(5, counter, "Butte");
        Won(counter);
    }
}
