using UnityEngine;

public class MySetting
{
   /// <summary>
   /// Level currently being played; Level.Table_Berry_Init reads the board size from it.
   /// </summary>
   public static Level CURRENT_LEVEL;  //Level current
}
