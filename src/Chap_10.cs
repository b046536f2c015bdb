/*
 * Runs a flower mission. Level-1 berries show buds, and removing one turns its slot into a locked
 * flower, counts toward the win and counts down the condition text. On load, each special position
 * from the level table is raised to level 1 with buds. On levels whose LEVEL_LOAD divides by 3 or
 * 4, those positions become flowers at once. Check_Finish_Level is met when the flower count
 * reaches Condition_Win.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Chap_10 : Control_Matrix_Script
{
    public GameObject _Flower;
    private int _Count_Finish;
    // Use this for initialization
    public void OnLevelWasLoaded(int level)
    {
        base.OnLevelWasLoaded(level);
        base.InitBoard_Mission();
        Init_Special();
    }

    public override void Init_Special()
    {
        Hashtable tblSpecial = MySetting.CURRENT_LEVEL.Table_Postion_Special();
        foreach(DictionaryEntry item in tblSpecial)
        {
            Hashtable data = (Hashtable)item.Value;
            int x = (int)data["X"];
            int y = (int)data["Y"];
            UpLevel_And_Show_Buds(x, y);
            // For example, LEVEL_LOAD 9 or 8 starts these cells as flowers, while 5 leaves them as
            // budding berries.
            if (Scene_1_Manager.LEVEL_LOAD % 3 == 0 || Scene_1_Manager.LEVEL_LOAD % 4 == 0)
            {
                Slot_Script _slot_btr = Params.MATRIX_BERRY[x, y];
                Init_Flower(_slot_btr);
            }
        }
    }

    public override bool Action_Begin_Remove_Berry(GameObject berryRemove)
    {
        int level = get_level_berry(berryRemove);
        
        if (level == 1)
        {
            // The berry is a child of its slot, so the slot is reached through its parent.
            Slot_Script _slot_btr = berryRemove.transform.parent.gameObject.GetComponent<Slot_Script>();
            Init_Flower(_slot_btr);
            _Count_Finish++;
            Diminish_Condition();
        }
        else if(berryRemove.tag == "BerryItem")
        {
            return true;
        }
        // A level-1 berry always gives false; otherwise only a berry tagged "BerryItem" gives
        // true.
        return false; ;
    }

    public override void Action_End_Up_Berry(GameObject berryUp)
    {
        int level = get_level_berry(berryUp);
        if(level == 1)
        {
            berryUp.GetComponent<Berry_Script>().Show_Buds();
        }
    }

    public override bool Check_Finish_Level()
    {
        int Num_Win = int.Parse(MySetting.CURRENT_LEVEL.Condition_Win);
        if (_Count_Finish >= Num_Win)
        {
            return true;
        }
        return false;
    }

    #region Set_Up_Before_Load_Scene
    //Set berry level & show buds
    void UpLevel_And_Show_Buds(int x, int y)
    {
        GameObject _Berry = Params.MATRIX_BERRY[x, y].transform.GetChild(0).gameObject;
        _Berry.GetComponent<Berry_Script>().Level_Up(1);
        _Berry.GetComponent<Berry_Script>().Show_Buds();
    }

    void Init_Flower(Slot_Script _slot)
    {
        // The slot is locked and marked not empty, then its berry at child 0 is destroyed and
        // replaced by the flower, which is parented to the slot.
        _slot.IsLock = true;
        _slot.IsEmpty = false;
        Destroy(_slot.transform.GetChild(0).gameObject);
        GameObject flower = Instantiate(_Flower, _slot.gameObject.transform.position, Quaternion.identity, _slot.gameObject.transform) as GameObject;
        flower.GetComponent<Animator>().SetTrigger("isFlowering");
    }
    #endregion

    void Diminish_Condition()
    {
        // The text is trimmed before parsing, so "3 " becomes 2; a count of 0 stays 0.
        string condition = this.txtCondition.text.Trim();
        int count = int.Parse(condition);
        if (count > 0)
        {
            this.txtCondition.text = (count - 1).ToString() + string.Empty;
        }
    }

}
