/*
 * Maps one chapter entry from the JSON array loaded at construction into a Chapter. Numeric fields
 * default to -1 and text fields to null when absent. Three text flags become booleans, and a digit
 * code becomes a CheckTime value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using LitJson;

public class Read_Chapter_Script :ReadJson_Script
{
    private static Dictionary<string, int> bd;

    public Read_Chapter_Script(String fileName)
        : base(fileName)
    {
        
    }

    /// <summary>
    /// Height x Width
    /// </summary>
    public Chapter Load_Chapter_Setting(int chap)
    {
        Chapter result = new Chapter();

        // An index past the end of the array returns a Chapter with every field at its default.
        if (jsonData.Count > 0 && chap < jsonData.Count)
        {
            // An exception, such as a failed Int32.Parse, ends the filling at that field; the
            // empty catch then returns the Chapter with whatever fields were set so far.
            try
            {
                // Each field looks its key up twice, once for the null test and once for the
                // value.
                result.Height = this.getData(jsonData[chap], Chapter.STRING_HEIGHT) != null ? Int32.Parse(this.getData(jsonData[chap], Chapter.STRING_HEIGHT).ToString()) : -1;
                result.Width = this.getData(jsonData[chap], Chapter.STRING_WIDTH) != null ? Int32.Parse(this.getData(jsonData[chap], Chapter.STRING_WIDTH).ToString()) : -1;
                result.Row_Special = this.getData(jsonData[chap], Chapter.STRING_ROW_SPECIAL) != null ? Int32.Parse(this.getData(jsonData[chap], Chapter.STRING_ROW_SPECIAL).ToString()) : -1;
                result.Basket_Capacity = this.getData(jsonData[chap], Chapter.STRING_BASKET_CAPACITY) != null ? Int32.Parse(this.getData(jsonData[chap], Chapter.STRING_BASKET_CAPACITY).ToString()) : -1;
                result.Chapter_Mission = this.getData(jsonData[chap], Chapter.STRING_CHAPTER_MISSION)!=null? this.getData(jsonData[chap], Chapter.STRING_CHAPTER_MISSION).ToString():null;
                string special_fall = this.getData(jsonData[chap], Chapter.STRING_SPECIAL_FALL) != null ? this.getData(jsonData[chap], Chapter.STRING_SPECIAL_FALL).ToString() : null;
                string background_slot = this.getData(jsonData[chap], Chapter.STRING_BACKGROUND_SLOT) != null ? this.getData(jsonData[chap], Chapter.STRING_BACKGROUND_SLOT).ToString() : null;
                string special_check = this.getData(jsonData[chap], Chapter.STRING_SPECIAL_CHECK) != null ? this.getData(jsonData[chap], Chapter.STRING_SPECIAL_CHECK).ToString() : null;

                // Special_fall and Special_Check are true unless missing or "false" in any case.
                // Background_Slot is true unless present and not "true". For example, "yes" sets
                // the first two to true and Background_Slot to false.
                if (special_fall == null || special_fall.ToUpper() == "FALSE")
                {
                    result.Special_fall = false;
                }
                else
                {
                    result.Special_fall = true;
                }

                if (background_slot == null || background_slot.ToUpper() == "TRUE")
                {
                    result.Background_Slot = true;
                }
                else
                {
                    result.Background_Slot = false;
                }

                if (special_check == null || special_check.ToUpper() == "FALSE")
                {
                    result.Special_Check = false;
                }
                else
                {
                    result.Special_Check = true;
                }

                string check_time=this.getData(jsonData[chap], Chapter.STRING_CHECK_TIME) != null ? this.getData(jsonData[chap], Chapter.STRING_CHECK_TIME).ToString() : null;
                // Codes "0" to "4" each select a CheckTime member; any other code leaves
                // Check_Time unassigned.
                switch (check_time.Trim())
                {
                    case "0":
                        result.Check_Time = CheckTime.BERRY_UP;
                        break;
                    case "1":
                        result.Check_Time = CheckTime.REMOVE_BERRY;
                        break;
                    case "2":
                        result.Check_Time = CheckTime.BERRY_SORT;
                        break;
                    case "3":
                        result.Check_Time = CheckTime.CHECK_AGAIN;
                        break;
                    case "4":
                        result.Check_Time = CheckTime.FINISH_CHECK;
                        break;
                }

            }
            catch { }
        }
        return result;
    }
}
