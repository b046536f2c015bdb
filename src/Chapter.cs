/*
 * Holds one chapter's board settings: grid size, special row, basket capacity, mission text, a
 * CheckTime value and three flags. Read_Chapter_Script fills it through the default constructor
 * using the key constants below, and each Level keeps one in Chapter_of_Level.
 */
using System;
using LitJson;

public class Chapter
{
    /// <summary>
    /// JSON field names looked up in each chapter entry; "col" fills Width and "row" fills Height.
    /// </summary>
    public const string STRING_WIDTH="col";
    public const string STRING_HEIGHT="row";
    public const string STRING_ROW_SPECIAL="row_special";
    public const string STRING_BASKET_CAPACITY="basket_capacity";
    public const string STRING_CHECK_TIME="check_time";
    public const string STRING_CHAPTER_MISSION="chapter_mission";
    public const string STRING_SPECIAL_FALL = "special_fall";
    public const string STRING_BACKGROUND_SLOT = "background_slot";
    public const string STRING_SPECIAL_CHECK = "special_check";

    private int _Width;

    public int Width
    {
        get { return _Width; }
        set { _Width = value; }
    }
    private int _Height;

    public int Height
    {
        get { return _Height; }
        set { _Height = value; }
    }

    private int _Row_Special;

    public int Row_Special
    {
        get { return _Row_Special; }
        set { _Row_Special = value; }
    }

    private int _Basket_Capacity;

    public int Basket_Capacity
    {
        get { return _Basket_Capacity; }
        set { _Basket_Capacity = value; }
    }
    private string _Chapter_Mission;

    public string Chapter_Mission
    {
        get { return _Chapter_Mission; }
        set { _Chapter_Mission = value; }
    }

    private CheckTime _Check_Time;

    public CheckTime Check_Time
    {
        get { return _Check_Time; }
        set { _Check_Time = value; }
    }

    private bool _Special_fall;

    public bool Special_fall
    {
        get { return _Special_fall; }
        set { _Special_fall = value; }
    }
    private bool _Background_Slot;

    public bool Background_Slot
    {
        get { return _Background_Slot; }
        set { _Background_Slot = value; }
    }
    private bool _Special_Check;

    public bool Special_Check
    {
        get { return _Special_Check; }
        set { _Special_Check = value; }
    }
    /// <summary>
    /// Zero-based level numbers map to chapters by integer division by this value: levels 0 to 3
    /// share chapter 0, and levels 4 to 7 share chapter 1.
    /// </summary>
    public const int LEVEL_IN_CHAPTER=4;
    

    /// <summary>
    /// Sets only the sizing and mission fields; Check_Time and the three flags stay at their
    /// defaults.
    /// </summary>
    public Chapter(int width, int height, int row_special, int capacity,String mission)
    {
        this.Width = width;
        this.Height = height;
        this.Row_Special = row_special;
        this.Basket_Capacity = capacity;
        this.Chapter_Mission = mission;
    }

    public Chapter()
    {
        
    }
   
}
