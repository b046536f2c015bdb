/*
 * Holds one level's raw settings as read from JSON and turns its comma-separated strings into
 * tables for the board code. Read_Level_Json_Script loads the chapter first and then fills the
 * string fields. The Table_ methods parse on each call and return null when their source is absent
 * or blank. Table_Percent_Random_Berry also writes its weight total into Params.Max_Percent, and
 * Table_Berry_Init sizes its grid from the chapter of MySetting.CURRENT_LEVEL rather than from
 * this instance.
 */
using System;
using System.Collections;
using LitJson;

public class Level
{
    public const string STRING_CONDITION_WIN="conditionwin";
    public const string STRING_POSITION_SPECIAL="position_special";
    public const string STRING_BERRY_WORM="berry_worm";
    public const string STRING_SPRITE_BEL = "bel";
    public const string STRING_PERCENT_RANDOM_BERRY = "percent_random";
    public const string STRING_BERRY_INIT = "berry_init";

    private String _Condition_Win;

    public String Condition_Win
    {
        get { return _Condition_Win; }
        set { _Condition_Win = value; }
    }

    
    private String _Position_Special;//the position of special is (x-y)  for example : 0-0,0-1

    public String Possition_Special
    {
        get { return _Position_Special; }
        set { _Position_Special = value; }
    }

    private String _Sprite_Bel;

    public String Sprite_Bel
    {
      get { return _Sprite_Bel; }
      set { _Sprite_Bel = value; }
    }

    private String _Berry_Worm;

    public String Berry_Worm
    {
        get { return _Berry_Worm; }
        set { _Berry_Worm = value; }
    }

    //------Load Chapter Set---------
    private int _Chapter_Index;
    public int Chapter_Index
    {
        get { return _Chapter_Index; }
        set { _Chapter_Index = value; }
    }

    private String _Percent_Random;

    public String Percent_Random
    {
        get { return _Percent_Random; }
        set { _Percent_Random = value; }
    }

    private JsonData _Array_Berry_Init;

    public JsonData Array_Berry_Init
    {
        get { return _Array_Berry_Init; }
        set { _Array_Berry_Init = value; }
    }

    public Chapter Chapter_of_Level;
    //--------------------------------
    public Level(String condition,String position)
    {
        this.Condition_Win=condition;
        this.Possition_Special = position;
    }

    public Level()
    {
    }

    //------------LOAD CHAPTER----------

    public void Load_Chapter_Setting(int Lvl)
    {
        // Lvl is zero-based as passed by Read_Level_Json_Script, so level 6 arrives as 5 and loads
        // chapter 5/4 = 1. Each call builds a new Read_Chapter_Script, which loads the Chapter
        // resource again.
        int chapter_index=Lvl/Chapter.LEVEL_IN_CHAPTER;   // 4 level in 1 Chapter
        this.Chapter_Index = chapter_index;
        Read_Chapter_Script rcs = new Read_Chapter_Script("Chapter");
        this.Chapter_of_Level = rcs.Load_Chapter_Setting(chapter_index);

    }

 //------------------------------------

    // Get the posstion of special berry
    // the string :0-0,0-1  ==>x-y
    public Hashtable Table_Postion_Special()
    {
        // "0-0,0-1" becomes {0:{X:0,Y:0}, 1:{X:0,Y:1}}. Keys are the entry positions, and each
        // pair is split at its first '-' with both sides trimmed before parsing.
        Hashtable result=null;
        if (this._Position_Special != null && this._Position_Special.Trim() != String.Empty)
        {
            result = new Hashtable();
            string[] array_string=_Position_Special.Split(new Char[] { ',' });
            for (int i = 0; i < array_string.Length; i++)
            {
                String data=array_string[i];
                //Split Positions
                int index=data.IndexOf('-');
                int x=int.Parse(data.Substring(0, index).ToString().Trim());
                int y = int.Parse(data.Substring(index + 1).ToString().Trim());
                Hashtable hash=new Hashtable();
                hash.Add("X", x);
                hash.Add("Y",y);
                result.Add(i, hash);
            }
        }
        return result;

    }
   
    public Hashtable Table_Sprite_Bel()
    {
        // Keeps each comma-separated name, trimmed, under its position, so "a, b" gives {0:"a",
        // 1:"b"}.
        Hashtable result = null;
        if (this._Sprite_Bel != null && this._Sprite_Bel.Trim() != String.Empty)
        {
            result = new Hashtable();
            string[] array_string = _Sprite_Bel.Split(new Char[] { ',' });
            for (int i = 0; i < array_string.Length; i++)
            {
                String data_sprite = array_string[i].Trim();
                result.Add(i, data_sprite);
            }
        }
        return result;
    }

    /// <returns>key:id_berry and value:percent</returns>
    public Hashtable Table_Percent_Random_Berry()
    {
        // "5-10,1-5,0-15" gives {5:10, 1:5, 0:15} and a total of 30, which becomes
        // Params.Max_Percent. A blank string leaves Max_Percent untouched, and a repeated id makes
        // Hashtable.Add throw.
        Hashtable result = null;
        int sum_all=0;
        if (this._Percent_Random != null && this._Percent_Random.Trim() != String.Empty)
        {
            result = new Hashtable();
            string[] array_string = _Percent_Random.Split(new Char[] { ',' });  //5-10,1-5,0-15
           
            for (int i = 0; i < array_string.Length; i++)
            {
                String _str = array_string[i];
                //Split Positions
                int index = _str.IndexOf('-');
                int id = int.Parse(_str.Substring(0, index).ToString().Trim());
                int percent = int.Parse(_str.Substring(index + 1).ToString().Trim());

                sum_all += percent;
 
                result.Add(id, percent);
            }
            Params.Max_Percent = sum_all;
        }
        return result;
    }

    /// <returns> ID_BERRY</returns>
    public int[,] Table_Berry_Init()
    {
        if (this._Array_Berry_Init == null)
            return null;
        // Grid rows follow the chapter's Height and columns its Width. JSON row i fills grid row
        // i, and cells that a short row leaves out stay 0.
        int[,] _Berry_Init = new int[MySetting.CURRENT_LEVEL.Chapter_of_Level.Height, MySetting.CURRENT_LEVEL.Chapter_of_Level.Width];
        int count = this._Array_Berry_Init.Count;
        for (int i = 0; i < count; i++)
        {
            JsonData row = this._Array_Berry_Init[i];
            for (int j = 0; j < row.Count; j++)
            {
                _Berry_Init[i, j] = int.Parse(row[j].ToString());
            }
        }
        return _Berry_Init;
    }
   
}
