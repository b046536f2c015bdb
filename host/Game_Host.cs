// The host: plays the Unity player's part. It loads Scene_Menu, runs the frames in game time,
// turns typed commands into input events and prints a text view of the scene (the stand-in for
// the renderer).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using TimeService;

public static class Game_Host
{
    static TimeServer time_server;
    static string time_url;

    /// <summary>
    /// A fresh start, as a new run of the program: the time service stand-in on this machine (or
    /// TIME_SERVICE_URL), then Scene_Menu.
    /// </summary>
    public static void Start()
    {
        Player.Reset();
        Scene_Builder.Register();
        Params.First_Time = true;
        Scene_1_Manager.LEVEL_LOAD = 0;
        Control_Matrix_Script._LOCK_MOVE = false;
        if (time_server == null)
        {
            time_server = new TimeServer();
            time_url = time_server.Start();
        }
        TimeZone_Script.URL_TIME = Environment.GetEnvironmentVariable("TIME_SERVICE_URL") ?? time_url;
        SceneManager.LoadScene("Scene_Menu");
        Player.Frame();
    }

    public static void Stop()
    {
        if (time_server != null)
            time_server.Stop();
        time_server = null;
    }

    /// <summary>Runs one command; returns what it prints, or null for quit.</summary>
    public static string Execute(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
            return "";
        switch (words[0])
        {
            case "tap":
                return Tap(line.Trim().Substring(3).Trim());
            case "drag":
                if (words.Length != 5)
                    return "usage: drag R C R2 C2\n";
                return Drag(int.Parse(words[1]), int.Parse(words[2]), int.Parse(words[3]), int.Parse(words[4]));
            case "key":
                if (words.Length != 2 || words[1] != "Escape")
                    return "usage: key Escape\n";
                Player.PressKey(KeyCode.Escape);
                Player.Frame();
                return "";
            case "wait":
                Player.Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                return "";
            case "show":
                return View();
            case "quit":
                return null;
        }
        return "unknown command: " + words[0] + " (tap NAME, drag R C R2 C2, key Escape, wait S, show, quit)\n";
    }

    /// <summary>A tap on the active object of that name runs the handler its scene hangs on it.</summary>
    static string Tap(string name)
    {
        GameObject target = Player.Objects.FirstOrDefault(o => On_Screen(o) && o.GetComponent<EventTrigger>() != null
            && (o.name == name || o.name == name + "(Clone)"));
        if (target == null)
            return "nothing named " + name + " to tap\n";
        target.GetComponent<EventTrigger>().OnPointerClick(new PointerEventData(target));
        Player.Frame();
        return "";
    }

    /// <summary>Press on (r, c), drag, drop on (r2, c2): the Slot_Script handlers in the event system's order.</summary>
    static string Drag(int r, int c, int r2, int c2)
    {
        Slot_Script[,] matrix = Params.MATRIX_BERRY;
        if (SceneManager.GetActiveScene().name != "Scene_1" || matrix == null)
            return "no board\n";
        if (r < 0 || c < 0 || r2 < 0 || c2 < 0 || r >= matrix.GetLength(0) || r2 >= matrix.GetLength(0) || c >= matrix.GetLength(1) || c2 >= matrix.GetLength(1))
            return "no such cell\n";
        Slot_Script from = matrix[r, c], to = matrix[r2, c2];
        from.OnPointerDown(new PointerEventData(from.gameObject));
        from.OnBeginDrag(new PointerEventData(from.gameObject));
        from.OnDrag(new PointerEventData(from.gameObject));
        to.OnDrop(new PointerEventData(to.gameObject));
        from.OnEndDrag(new PointerEventData(from.gameObject));
        Player.Frame();
        return "";
    }

    /// <summary>Active and inside the camera's view (what is moved off it, like a closed panel, is not seen).</summary>
    static bool On_Screen(GameObject o)
    {
        Vector3 p = o.transform.position;
        return o.activeInHierarchy && Math.Abs(p.x) <= 6 && Math.Abs(p.y) <= 7;
    }

    static string Short(string name)
    {
        return name.Replace("(Clone)", "");
    }

    /// <summary>The text view: scene, texts, what can be tapped, the circling berries, the letters board, lives, music, and the board.</summary>
    public static string View()
    {
        StringBuilder view = new StringBuilder();
        GameObject[] objects = Player.Objects.Where(On_Screen).ToArray();
        view.AppendLine("== " + SceneManager.GetActiveScene().name + " ==");
        foreach (GameObject o in objects)
        {
            Text text = o.GetComponent<Text>();
            if (text != null && text.text != "" && o.name != "Txt_Capacity" && o.GetComponentInParent<Slot_Script>() == null)
                view.AppendLine("  " + Short(o.name) + ": " + text.text.Replace("\n", " / "));
        }
        view.AppendLine("tap: " + string.Join(", ", objects.Where(o => o.GetComponent<EventTrigger>() != null)
            .Select(o => Short(o.name) + (o.GetComponent<Image>() != null && o.GetComponent<Image>().color.r < 1 ? " (locked)" : "")).Distinct()));
        Cicrle_Berry_Script circle = objects.Select(o => o.GetComponent<Cicrle_Berry_Script>()).FirstOrDefault(c => c != null);
        if (circle != null)
            view.AppendLine("circling: " + string.Join(" ", circle.Berry.Select(b => b.transform.position.x.ToString("0.0", CultureInfo.InvariantCulture)
                + "," + b.transform.position.y.ToString("0.0", CultureInfo.InvariantCulture))));
        // A board of letter slots (chapter 20's mission board): each letter, + once it is filled.
        foreach (GameObject o in objects.Where(o => o.transform.childCount > 0 && o.transform.Cast<Transform>().All(t => t.GetComponent<Char_Berry_Script>() != null)))
            view.AppendLine("letters: " + string.Join(" ", o.transform.Cast<Transform>().Select(t => t.tag.Substring(t.tag.IndexOf('_') + 1) + (t.GetComponent<Char_Berry_Script>().Status() ? "+" : ""))));
        string playing = string.Join(", ", Player.Objects.Where(o => o.GetComponent<AudioSource>() != null && o.GetComponent<AudioSource>().isPlaying).Select(o => o.name));
        view.AppendLine("lives: " + Player_Pref_Script.getLifeOfPlayer() + "  level unlocked: " + Player_Pref_Script.getLevel()
            + "  music: " + (Player_Pref_Script.getBackgroundMusic() ? "on" : "off") + "  effects: " + (Player_Pref_Script.getMusic() ? "on" : "off")
            + "  playing: " + (playing == "" ? "nothing" : playing));
        if (SceneManager.GetActiveScene().name == "Scene_1" && Params.MATRIX_BERRY != null)
            Board(view);
        return view.ToString();
    }

    /// <summary>
    /// Per cell: [the tile a chapter gave it], the berry ID, *level for a special, # for a locked
    /// cell, and after ':' what sits on the berry or in the cell (name, its number where it shows
    /// one, ~ and its last animation); then the baskets and the hint.
    /// </summary>
    static void Board(StringBuilder view)
    {
        Slot_Script[,] matrix = Params.MATRIX_BERRY;
        string[,] cells = new string[matrix.GetLength(0), matrix.GetLength(1)];
        int width = 3;
        for (int r = 0; r < matrix.GetLength(0); r++)
            for (int c = 0; c < matrix.GetLength(1); c++)
                width = Math.Max(width, (cells[r, c] = Cell(matrix[r, c])).Length + 2);
        view.AppendLine("board (row, column):");
        view.Append("    ");
        for (int c = 0; c < matrix.GetLength(1); c++)
            view.Append(c.ToString().PadRight(width));
        view.AppendLine();
        for (int r = 0; r < matrix.GetLength(0); r++)
        {
            view.Append(r.ToString().PadRight(4));
            for (int c = 0; c < matrix.GetLength(1); c++)
                view.Append(cells[r, c].PadRight(width));
            view.AppendLine();
        }
        Grid_Basket_Script baskets = GameObject.Find("BASKET ALL").GetComponent<Grid_Basket_Script>();
        view.Append("baskets:");
        foreach (GameObject slot in baskets.lstBasket)
        {
            Basket_Script basket = slot.transform.childCount > 0 ? slot.transform.GetChild(0).GetComponent<Basket_Script>() : null;
            view.Append(" " + (basket == null ? "-" : basket.Capacity.ToString()));
        }
        view.AppendLine();
        // The idle hint: the berry whose "isSelect" played last, within the last 2 s (a pressed
        // berry plays it too).
        Animator hint = null;
        string at = "";
        for (int r = 0; r < matrix.GetLength(0); r++)
            for (int c = 0; c < matrix.GetLength(1); c++)
            {
                Animator berry = matrix[r, c] != null && matrix[r, c].transform.childCount > 0 ? matrix[r, c].transform.GetChild(0).GetComponent<Animator>() : null;
                if (berry != null && berry.state == "isSelect" && Time.time - berry.played <= 2 && (hint == null || berry.played > hint.played))
                {
                    hint = berry;
                    at = r + " " + c;
                }
            }
        if (hint != null)
            view.AppendLine("hint: " + at);
    }

    static string Cell(Slot_Script slot)
    {
        if (slot == null)
            return "?";
        Sprite tile = slot.GetComponent<Image>().sprite;
        StringBuilder cell = new StringBuilder(tile != null && !tile.name.StartsWith("Tile_") ? "[" + tile.name + "]" : "");
        cell.Append(slot.IsLock ? "#" : "");
        if (slot.transform.childCount == 0)
            cell.Append(".");
        foreach (Transform child in slot.transform)
        {
            Berry_Script berry = child.GetComponent<Berry_Script>();
            if (berry != null)
            {
                cell.Append(berry.ID);
                if (berry.Level > 0)
                    cell.Append("*" + berry.Level);
                foreach (Transform on in child)
                    if (on.gameObject.activeSelf)
                        cell.Append(":" + Mark(on.gameObject));
            }
            else
                cell.Append((cell.Length > 0 ? "+" : "") + Mark(child.gameObject));
        }
        return cell.ToString();
    }

    static string Mark(GameObject on)
    {
        string name = Short(on.name);
        Text number = on.GetComponentInChildren<Text>();
        Animator animator = on.GetComponent<Animator>();
        return (name.Length > 5 ? name.Substring(0, 5) : name) + (number != null && number.text != "" ? number.text.Trim() : "")
            + (animator != null && animator.state != "" ? "~" + animator.state : "");
    }
}
