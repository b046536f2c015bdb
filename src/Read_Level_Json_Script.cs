/*
 * Maps one entry of the level JSON array into a Level, loading its chapter settings first.
 */
using System;
using System.Linq;
using UnityEngine;
using LitJson;

public class Read_Level_Json_Script : ReadJson_Script
{

    public Read_Level_Json_Script(String fileName)
        : base(fileName)
    {

    }

    public Level Load_Setting_Level(int lvl)
    {
        Level result = null;
        // Callers number levels from 1 and the array from 0, so Load_Setting_Level(1) reads entry
        // 0.
        lvl--;

        // Returns null for an empty file or a level beyond the array. An exception inside the try
        // leaves a Level holding only the fields set before it.
        if (jsonData.Count > 0 && lvl < jsonData.Count)
        {
            result = new Level();

            try
            {
                result.Load_Chapter_Setting(lvl);

                result.Condition_Win = this.getData(jsonData[lvl], Level.STRING_CONDITION_WIN) != null ? this.getData(jsonData[lvl], Level.STRING_CONDITION_WIN).ToString() : null;
                result.Possition_Special = this.getData(jsonData[lvl], Level.STRING_POSITION_SPECIAL) != null ? this.getData(jsonData[lvl], Level.STRING_POSITION_SPECIAL).ToString() : null;
                result.Berry_Worm = this.getData(jsonData[lvl], Level.STRING_BERRY_WORM) != null ? this.getData(jsonData[lvl], Level.STRING_BERRY_WORM).ToString() : null;
                result.Sprite_Bel = this.getData(jsonData[lvl], Level.STRING_SPRITE_BEL) != null ? this.getData(jsonData[lvl], Level.STRING_SPRITE_BEL).ToString() : null;
                result.Percent_Random = this.getData(jsonData[lvl], Level.STRING_PERCENT_RANDOM_BERRY) != null ? this.getData(jsonData[lvl], Level.STRING_PERCENT_RANDOM_BERRY).ToString() : null;
                // berry_init is kept as raw JsonData, which Table_Berry_Init later turns into a
                // grid.
                result.Array_Berry_Init = this.getJsonData(jsonData[lvl], Level.STRING_BERRY_INIT) != null ? this.getJsonData(jsonData[lvl], Level.STRING_BERRY_INIT) : null;

            }
            catch { }

        }
        return result;
    }
}
