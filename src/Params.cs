/*
 * Static state shared by the board scripts, including the slot grid and the random-berry weight
 * total.
 */
using System.Collections;
using UnityEngine;

public class Params
{
    public static object myLock = new object();

    public static Slot_Script[,] MATRIX_BERRY; //Matrix Slot

    public static bool FINISH_STATUS;
    public static int Max_Level;

    //---------Rate Berry-------
    public static Hashtable TABLE_PERCENTAGE = new Hashtable(); //Table percentage
    public static int Max_Percent = 120;
    /// <summary>
    /// Integer sixth of Max_Percent: 20 with the default 120, and 5 once a level's weights sum to
    /// 30.
    /// </summary>
    public static int Midium_Percent { 
        get{return Max_Percent / 6;}
    }

    public static bool First_Time = true;
}
