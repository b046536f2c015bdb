/*
 * Runs a mayonnaise mission. Marked berries start with mayonnaise in INIT status. When berries
 * move to baskets, dissolving spreads to the 3x3 block around each removed berry that is not
 * LIVING. Removals of non-LIVING berries are tallied per column, and that many berries later
 * raised or added in the column arrive already SLOVENT; the tally is cleared in
 * Action_Begin_Check_Again. Baskets lose capacity by the level's place in its chapter of four, and
 * the level ends when no berry is LIVING or INIT.
 */
using System.Collections;
using UnityEngine;
using LitJson;

public class Chap_11 : Control_Matrix_Script
{

    #region Object Binding on GUI
    /// <summary>
    /// Levels per chapter; Start uses it to map LEVEL_LOAD to a value from 1 to 4.
    /// </summary>
    private const int Level_In_Chap = 4;
    public GameObject _Mayonaise;
    #endregion

    #region Object Status
    /// <summary>
    /// Maps column index y to the number of removed non-LIVING berries whose mayonnaise is still
    /// owed to berries arriving in that column.
    /// </summary>
    private Hashtable tbl_Berry_Has_Mayonaise_Removed;

    #endregion
    // Use this for initialization
    public void OnLevelWasLoaded(int level)
    {
        base.OnLevelWasLoaded(level);
        // Starts the per-column tally empty for each loaded level.
        tbl_Berry_Has_Mayonaise_Removed = new Hashtable();
        Init_Special();
    }

    public override void Init_Special()
    {
        Hashtable tblSpecial = MySetting.CURRENT_LEVEL.Table_Postion_Special();
        foreach (DictionaryEntry item in tblSpecial)
        {
            Hashtable data = (Hashtable)item.Value;
            int x = (int)data["X"];
            int y = (int)data["Y"];
            GameObject _berry_item = Params.MATRIX_BERRY[x, y].transform.GetChild(0).gameObject;
            // Each special berry starts INIT and keeps a reference to its mayonnaise child, which
            // Change_Status_Mayounaise later animates.
            _berry_item.GetComponent<Berry_Script>().my_Mayonaise = Mayonaise_Status.INIT;
            GameObject mayonaise = Instantiate(_Mayonaise, _berry_item.transform.position, Quaternion.identity, _berry_item.transform) as GameObject;
            _berry_item.GetComponent<Berry_Script>().Mayonaise_object = mayonaise;
        }
    }

    public void Start()
    {
        int level = 1;
        // For example, LEVEL_LOAD 6 gives 2, and LEVEL_LOAD 8 gives 0, which is mapped to 4, so
        // each basket's capacity drops by 2 or 4.
        level = Scene_1_Manager.LEVEL_LOAD % Level_In_Chap;
        if (level == 0) level = Level_In_Chap;
        // Changes basket slot i for every i below the board Width.
        for (int i = 0; i < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; i++)
        {
            GameObject _Basket = gridBasket.getTranformBastket(i).GetChild(0).gameObject;
            _Basket.GetComponent<Basket_Script>().Decrease_Capacity(level);
        }
    }

    #region Action_Move_To_Basket
    public override void Action_Begin_Move_To_Basket()
    {
        // Berries to process are collected first and handled in a second pass; a slot whose berry
        // lookup throws is skipped by the empty catch.
        ArrayList _Berrys_Need_XuLy = new ArrayList();
        foreach (int key in this.tblBerryRemove.Keys)
        {
            try
            {
                Slot_Script _slot = this.tblBerryRemove[key] as Slot_Script;
                GameObject _berry = _slot.gameObject.transform.GetChild(0).gameObject;

                // Any status other than LIVING qualifies, INIT and SLOVENT included.
                if (_berry.GetComponent<Berry_Script>().my_Mayonaise != Mayonaise_Status.LIVING)
                {
                    _Berrys_Need_XuLy.Add(_berry);
                }
            }
            catch { }
        }
        if (_Berrys_Need_XuLy.Count > 0)
        {
            foreach (GameObject mItemXuLy in _Berrys_Need_XuLy)
            {
                Change_Status_Mayounaise(mItemXuLy);
            }
        }
    }
    #endregion

    #region Hanlder When Berry Begin Remove
    public override bool Action_Begin_Remove_Berry(GameObject berryRemove)
    {
        // The berry is tallied by its column before the base removal runs.
        if (berryRemove.GetComponent<Berry_Script>().my_Mayonaise != Mayonaise_Status.LIVING)
        {
            Slot_Script slot = berryRemove.transform.parent.GetComponent<Slot_Script>();
            int y = slot.getY;
            if (tbl_Berry_Has_Mayonaise_Removed.ContainsKey(y))
            {
                int num = (int)tbl_Berry_Has_Mayonaise_Removed[y];
                tbl_Berry_Has_Mayonaise_Removed[y] = num + 1;
            }
            else
            {
                tbl_Berry_Has_Mayonaise_Removed.Add(y, 1);
            }
        }
        return base.Action_Begin_Remove_Berry(berryRemove);
    }
    #endregion

    #region Hanlder When Berry Begin Up Or Add
    public override void Action_End_Up_Berry(GameObject berryUp)
    {
        Action_Check_And_ChangStatus_Mayounaise_After_Add_Or_Up(berryUp);
    }
    public override void Action_Begin_Check_Again()
    {
        // Clears the tally so mayonnaise owed in one round is not handed to berries in the next.
        this.tbl_Berry_Has_Mayonaise_Removed.Clear();
    }
    public override void Action_End_Add_Berry(GameObject BerryAdd)
    {
        Action_Check_And_ChangStatus_Mayounaise_After_Add_Or_Up(BerryAdd);
    }
    #endregion

    #region Check_Status_Game
    public override bool Check_Finish_Level()
    {
        for (int i = 0; i < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; i++)
        {
            for (int j = 0; j < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; j++)
            {
                GameObject _berry = Params.MATRIX_BERRY[i, j].gameObject.transform.GetChild(0).gameObject;
                Berry_Script bScript = _berry.GetComponent<Berry_Script>();
                // A single LIVING or INIT berry keeps the level going; SLOVENT and any other
                // status do not.
                if (bScript.my_Mayonaise == Mayonaise_Status.LIVING || bScript.my_Mayonaise == Mayonaise_Status.INIT) return false;
            }
        }
        return true;
    }
    #endregion

    #region Action Init_Mayonaise
    void Change_Status_Mayounaise(GameObject berryRemove)
    {
        Slot_Script slot = berryRemove.transform.parent.GetComponent<Slot_Script>();
        int x = slot.getX;
        int y = slot.getY;
        // Visits the 3x3 block centred on the berry, itself included, and skips cells outside
        // Height by Width; a berry at (0, 0) touches only (0,0), (0,1), (1,0) and (1,1).
        for (int i = x - 1; i < (x + 2); i++)
        {
            for (int j = y - 1; j < y + 2; j++)
            {
                if (i >= 0 && i < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height && j >= 0 && j < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width)
                {
                    try
                    {
                        GameObject _berry = Params.MATRIX_BERRY[i, j].transform.GetChild(0).gameObject;
                        Berry_Script bScript = _berry.GetComponent<Berry_Script>();
                        // A LIVING berry first gains INIT status and a new mayonnaise object, then
                        // falls into the next check, so it reaches SLOVENT in the same pass.
                        if (bScript.my_Mayonaise == Mayonaise_Status.LIVING)
                        {
                            bScript.my_Mayonaise = Mayonaise_Status.INIT;
                            GameObject mayonaisy = Instantiate(_Mayonaise, _berry.transform.position, Quaternion.identity, _berry.transform) as GameObject;
                            bScript.Mayonaise_object = mayonaisy;
                        }
                        if (bScript.my_Mayonaise == Mayonaise_Status.INIT)
                        {
                            GameObject mayonaise = bScript.Mayonaise_object;
                            // SLOVENT is final here, because later passes act only on LIVING or
                            // INIT.
                            bScript.my_Mayonaise = Mayonaise_Status.SLOVENT;
                            mayonaise.GetComponent<Animator>().SetTrigger("is_Solventing");
                            mayonaise.GetComponent<Animator>().SetTrigger("is_Solvented");
                        }

                    }
                    catch { }
                }
            }
        }
    }

    //Active for berry had been created
    void Action_Check_And_ChangStatus_Mayounaise_After_Add_Or_Up(GameObject berry)
    {
        Slot_Script slot = berry.transform.parent.GetComponent<Slot_Script>();
        int y = slot.getY;
        if (tbl_Berry_Has_Mayonaise_Removed.ContainsKey(y))
        {
            int num = (int)tbl_Berry_Has_Mayonaise_Removed[y];
            // One owed mayonnaise per arriving berry: a tally of 2 for column 3 makes the next two
            // berries raised or added there SLOVENT and leaves 0.
            if (num > 0)
            {
                berry.GetComponent<Berry_Script>().my_Mayonaise = Mayonaise_Status.SLOVENT;
                GameObject mayonaise = Instantiate(_Mayonaise, berry.transform.position, Quaternion.identity, berry.transform) as GameObject;
                berry.GetComponent<Berry_Script>().Mayonaise_object = mayonaise;
                // Only "is_Solvented" is set here, not "is_Solventing".
                mayonaise.GetComponent<Animator>().SetTrigger("is_Solvented");
                tbl_Berry_Has_Mayonaise_Removed[y] = num - 1;
            }
        }
    }
    #endregion


}
