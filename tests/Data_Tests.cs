// The game's data: every level 1-84 read through Read_Level_Json_Script (Resources.Load), with its
// chapter and the tables its Chap_N reads.
using System;
using System.Collections;
using System.Linq;
using Xunit;

public class Data_Tests
{
    [Fact]
    public void Every_level_loads_with_its_chapter_and_the_tables_its_chapter_reads()
    {
        Read_Level_Json_Script json = new Read_Level_Json_Script("Level");
        // Asking for level 85 gives null, so 84 is the last level and the loop's upper bound of 84
        // matches it.
        Assert.Null(json.Load_Setting_Level(85));
        bool fixed_board = false;
        for (int n = 1; n <= 84; n++)
        {
            Level level = json.Load_Setting_Level(n);
            MySetting.CURRENT_LEVEL = level;
            Chapter chapter = level.Chapter_of_Level;
            // Four levels make a chapter: levels 1 to 4 give chap 1, level 5 gives 2, and level 84
            // gives 83 / 4 + 1 = 21. Chapter_Index is the same number counted from zero.
            int chap = (n - 1) / 4 + 1;
            Assert.Equal(chap - 1, level.Chapter_Index);
            Assert.Equal(9, chapter.Height);
            Assert.Equal(9, chapter.Width);
            Assert.True(chapter.Basket_Capacity > 0);

            Hashtable percent = level.Table_Percent_Random_Berry();
            // The keys are berry IDs 1 to 6. Their chances must add up to exactly
            // Params.Max_Percent.
            Assert.All(percent.Keys.Cast<int>(), id => Assert.InRange(id, 1, 6));
            Assert.Equal(Params.Max_Percent, percent.Values.Cast<int>().Sum());

            int[,] pattern = level.Table_Berry_Init();
            // Records whether any level has a fixed starting board, so the final assert can show
            // the pattern check below ran at least once.
            fixed_board |= pattern != null;
            // Only the row given by the 1-based Row_Special may hold 0, and every other cell must
            // hold 1 to 6. For example, Row_Special 9 lets row index 8 hold 0.
            if (pattern != null)
                for (int r = 0; r < 9; r++)
                    for (int c = 0; c < 9; c++)
                        Assert.InRange(pattern[r, c], r == chapter.Row_Special - 1 ? 0 : 1, 6);

            Hashtable positions = level.Table_Postion_Special();
            // A level with no position table counts as zero positions for the per-chapter checks.
            int count = positions == null ? 0 : positions.Count;
            // Chapters 20 and 21 are not held to the 0 to 8 board range. Chapter 20's Y values are
            // summed against 100 below instead.
            if (positions != null && chap < 20)
                foreach (Hashtable cell in positions.Values)
                {
                    Assert.InRange((int)cell["X"], 0, 8);
                    Assert.InRange((int)cell["Y"], 0, 8);
                }
            // Checks that apply to one chapter's tables only. Chapters with no case here get only
            // the shared checks.
            switch (chap)
            {
                case 1:
                    Assert.Equal("BUZZ", chapter.Chapter_Mission);
                    Assert.Equal(CheckTime.BERRY_UP, chapter.Check_Time);
                    break;
                case 2:
                    Assert.Equal("WORM", chapter.Chapter_Mission);
                    Assert.Contains(level.Berry_Worm, new[] { "2", "2,5", "2,5,6" });
                    break;
                case 3:
                case 5:
                    Assert.Equal(9, chapter.Row_Special);
                    Assert.True(count > 0);
                    break;
                case 4:
                    Assert.Equal(1, chapter.Row_Special);
                    break;
                case 6:
                    Assert.Equal(count, level.Table_Sprite_Bel().Count);
                    break;
                case 7:
                case 12:
                    // Chapters 7 and 12 need positions in whole groups of four, and chapter 15
                    // below in pairs.
                    Assert.True(count > 0 && count % 4 == 0);
                    break;
                case 15:
                    Assert.True(count > 0 && count % 2 == 0);
                    break;
                case 19:
                    // Chapter 19's win condition is two numbers joined by '-'. For example, "3-2"
                    // needs at least 5 positions.
                    string[] split = level.Condition_Win.Split('-');
                    Assert.True(count >= int.Parse(split[0]) + int.Parse(split[1]));
                    break;
                case 20:
                    Assert.True(positions.Values.Cast<Hashtable>().Sum(h => (int)h["Y"]) <= 100);
                    break;
                case 21:
                    // The position table is keyed by the boxed int 0, not by a string.
                    Assert.Equal(0, (int)((Hashtable)positions[0])["X"]);
                    break;
            }
            // Every other chapter's win condition must be one positive integer, and surrounding
            // whitespace is allowed.
            if (chap != 4 && chap != 11 && chap != 14 && chap != 19 && chap != 20)
                Assert.True(int.Parse(level.Condition_Win.Trim()) > 0);
        }
        Assert.True(fixed_board);
    }
}
