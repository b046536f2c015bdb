// Test helpers: a fresh start of the host with its own prefs file and a fixed Random seed, the
// host's commands, and a finder of swaps that make a line (as a player reads the board).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Game
{
    /// <summary>A new run of the program; prefs (key, value) are stored before it starts.</summary>
    public static void Start(int seed = 1, params object[] prefs)
    {
        PlayerPrefs.Path = Path.Combine(Path.GetTempPath(), "berry-" + Guid.NewGuid().ToString("N") + ".prefs");
        for (int i = 0; i < prefs.Length; i += 2)
        {
            if (prefs[i + 1] is int)
                PlayerPrefs.SetInt((string)prefs[i], (int)prefs[i + 1]);
            else
                PlayerPrefs.SetString((string)prefs[i], (string)prefs[i + 1]);
        }
        UnityEngine.Random.InitState(seed);
        Game_Host.Start();
        Assert.Empty(Player.Errors);
    }

    public static string Run(params string[] commands)
    {
        string output = "";
        foreach (string command in commands)
            output = Game_Host.Execute(command);
        return output;
    }

    public static string Scene { get { return SceneManager.GetActiveScene().name; } }

    public static string Text(string name)
    {
        GameObject found = GameObject.Find(name);
        return found == null ? null : found.GetComponent<Text>().text;
    }

    /// <summary>From a fresh start with the level unlocked and lives to spend, opens it from the menu.</summary>
    public static void Open_Level(int level, int seed = 1, int lives = 10)
    {
        Start(seed, Player_Pref_Script.LEVEL_FINISHED, level, Player_Pref_Script.LIFE_OF_PLAYER, lives,
            Player_Pref_Script.DATE_LOG, DateTime.Now.ToString());
        // The menu steps through the chapters to the unlocked one, 0.3 s a book.
        Run("wait " + (1 + (level - 1) / 4), "tap Icon_" + ((level - 1) % 4 + 1), "wait 1");
        Assert.Equal("Scene_1", Scene);
        if (GameObject.Find("Close_Guide") != null)
            Run("tap Close_Guide");
    }

    /// <summary>Gives the berries on the board the IDs of the pattern (rows of digits, '.' keeps a cell).</summary>
    public static void Set_Board(params string[] rows)
    {
        for (int r = 0; r < rows.Length; r++)
            for (int c = 0; c < rows[r].Length; c++)
                if (rows[r][c] != '.')
                    Params.MATRIX_BERRY[r, c].transform.GetChild(0).GetComponent<Berry_Script>().ID = rows[r][c] - '0';
    }

    public static Berry_Script Berry(int r, int c)
    {
        Slot_Script slot = Params.MATRIX_BERRY[r, c];
        return slot.transform.childCount == 0 ? null : slot.transform.GetChild(0).GetComponent<Berry_Script>();
    }

    static int Id(int r, int c)
    {
        Slot_Script slot = Params.MATRIX_BERRY[r, c];
        return slot.IsLock || !slot.IsMove ? -10 : slot.getID;
    }

    static int Run_Length(int[,] ids, int r, int c, int dr, int dc)
    {
        int n = 0;
        for (int i = r + dr, j = c + dc; i >= 0 && j >= 0 && i < ids.GetLength(0) && j < ids.GetLength(1) && ids[i, j] == ids[r, c]; i += dr, j += dc)
            n++;
        return n;
    }

    static bool Line_At(int[,] ids, int r, int c)
    {
        if (ids[r, c] < 1 || ids[r, c] > 6)
            return false;
        return Run_Length(ids, r, c, 0, -1) + Run_Length(ids, r, c, 0, 1) >= 2 || Run_Length(ids, r, c, -1, 0) + Run_Length(ids, r, c, 1, 0) >= 2;
    }

    /// <summary>
    /// A swap of two neighbours that makes a line of three, scanning from the bottom; null when none.
    /// Given a cell (tr, tc), only a swap whose line takes the berry from that cell.
    /// </summary>
    public static int[] Find_Move(int tr = -1, int tc = -1)
    {
        int rows = Params.MATRIX_BERRY.GetLength(0), cols = Params.MATRIX_BERRY.GetLength(1);
        int[,] ids = new int[rows, cols];
        for (int r = 0; r < rows; r++)
            for (int c = 0; c < cols; c++)
                ids[r, c] = Id(r, c);
        for (int r = rows - 1; r >= 0; r--)
            for (int c = 0; c < cols; c++)
                foreach (int[] d in new[] { new[] { 0, 1 }, new[] { -1, 0 } })
                {
                    int r2 = r + d[0], c2 = c + d[1];
                    if (r2 < 0 || c2 >= cols || ids[r, c] == -10 || ids[r2, c2] == -10)
                        continue;
                    int a = ids[r, c];
                    ids[r, c] = ids[r2, c2];
                    ids[r2, c2] = a;
                    bool line = tr < 0 ? Line_At(ids, r, c) || Line_At(ids, r2, c2)
                        : r == tr && c == tc ? Line_At(ids, r2, c2) : r2 == tr && c2 == tc ? Line_At(ids, r, c) : Line_At(ids, tr, tc);
                    ids[r2, c2] = ids[r, c];
                    ids[r, c] = a;
                    if (line)
                        return new[] { r, c, r2, c2 };
                }
        return null;
    }

    /// <summary>Plays swaps that make lines (or those `find` picks) until the level ends or the moves run out; true when it ended.</summary>
    public static bool Play(int moves, Func<int[]> find = null)
    {
        for (int i = 0; i < moves && Scene == "Scene_1"; i++)
        {
            int[] move = find != null ? find() : Find_Move();
            if (move == null)
                break;
            Run("drag " + string.Join(" ", move), "wait 4");
        }
        Run("wait 4");
        return Scene == "Scene_Finish";
    }
}
