/*
 * Runs a level where berries of ID _ID_Sepcial carry a sale icon that advances after each board
 * check. When such a berry is about to be removed and its icon reports Max_Percent, it flies to
 * the condition board and counts toward Condition_Win. Below that value, removal strips the icon
 * and lets the base removal proceed. Icons are attached at load to existing special berries and to
 * each special berry added later.
 */
using System;
using UnityEngine;
using StarDropGame;

public class Chap_8 : Control_Matrix_Script
{
    public GameObject Sale_Ico;
    int _Count_Finish = 0;
    /// <summary>
    /// Berry ID that gets a sale icon; 3 here.
    /// </summary>
    int _ID_Sepcial = 3;
    /// <summary>
    /// Percent at which a removed special berry counts as finished; getPercent must equal it
    /// exactly.
    /// </summary>
    int Max_Percent = 50;

    public void OnLevelWasLoaded(int level)
    {
        base.OnLevelWasLoaded(level);
        base.InitBoard_Mission();
        Init_Special();
    }

    /// <summary>
    /// The outer loop runs over Height and the inner over Width, indexing MATRIX_BERRY[col, row].
    /// Each special berry gets an icon and one immediate Sale_Up.
    /// </summary>
    public override void Init_Special()
    {
        for (int col = 0; col < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; col++)
        {
            for (int row = 0; row < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; row++)
            {
                if (Params.MATRIX_BERRY[col, row].getID == _ID_Sepcial)
                {
                    Init_Sale_Ico(col, row);
                    Sale_Up(col, row);
                }
            }
        }
    }

    /// <summary>
    /// A finished berry is reparented to Board_Condition and its slot marked empty before the tween
    /// ends, and returning false keeps the base removal from acting on it. Example: Percent 50
    /// counts the berry, while Percent 30 destroys the icon and removes the berry normally.
    /// </summary>
    public override bool Action_Begin_Remove_Berry(GameObject berryRemove)
    {
        if (berryRemove.GetComponent<Berry_Script>().ID == _ID_Sepcial)
        {
            Slot_Script slotTemp = berryRemove.transform.parent.gameObject.GetComponent<Slot_Script>();
            int Percent = getPercent(berryRemove);
            if (Percent == Max_Percent)
            {
                iTween.MoveTo(berryRemove, iTween.Hash("position", Board_Condition.position,
                                                       "time", 0.4f,
                                                       "oncomplete", "OnComplete_Move_To_Board",
                                                       "oncompletetarget", this.gameObject,
                                                       "oncompleteparams", berryRemove));
                slotTemp.IsEmpty = true;
                berryRemove.transform.SetParent(Board_Condition);

                _Count_Finish++;
                Diminish_Mission();
                return false;
            }
            else
            {
                if (berryRemove.GetComponent<Berry_Script>().myChild != null)
                {
                    Destroy(berryRemove.GetComponent<Berry_Script>().myChild);
                }
            }

        }
        return base.Action_Begin_Remove_Berry(berryRemove);
    }
    /// <summary>
    /// Berries added after load get an icon but no Sale_Up until the next Action_End_Check_Again.
    /// </summary>
    public override void Action_End_Add_Berry(GameObject BerryAdd)
    {
        if (BerryAdd.GetComponent<Berry_Script>().ID == _ID_Sepcial)
        {
            Init_Sale_Ico(BerryAdd);
        }
    }
    /// <summary>
    /// Every special berry on the board advances its icon once per check, before the base step
    /// runs.
    /// </summary>
    public override void Action_End_Check_Again()
    {
        for (int col = 0; col < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; col++)
        {
            for (int row = 0; row < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; row++)
            {
                if (Params.MATRIX_BERRY[col, row].getID == _ID_Sepcial)
                {
                    Sale_Up(col, row);
                }
            }
        }

        base.Action_End_Check_Again();
    }

    public override bool Check_Finish_Level()
    {
        int _Condition = int.Parse(MySetting.CURRENT_LEVEL.Condition_Win.Trim());
        if (_Count_Finish >= _Condition)
        {
            return true;
        }
        return false;
    }



    private void Init_Sale_Ico(int x, int y)
    {
        GameObject berry = Params.MATRIX_BERRY[x, y].transform.GetChild(0).gameObject;
        GameObject icosale = (GameObject)Instantiate(Sale_Ico, berry.transform.position, Quaternion.identity, berry.transform);
        berry.GetComponent<Berry_Script>().myChild = icosale;
    }

    private void Init_Sale_Ico(GameObject berry)
    {
        GameObject icosale = (GameObject)Instantiate(Sale_Ico, berry.transform.position, Quaternion.identity, berry.transform);
        berry.GetComponent<Berry_Script>().myChild = icosale;
    }

    private void Sale_Up(int x, int y)
    {
        GameObject berry = Params.MATRIX_BERRY[x, y].transform.GetChild(0).gameObject;
        if (berry.GetComponent<Berry_Script>().myChild != null)
        {
            GameObject ico = berry.GetComponent<Berry_Script>().myChild;
            ico.GetComponent<Sale_Script>().Sale_Up();
        }
    }

    /// <summary>
    /// Returns 0 for a berry without an icon, so that berry never matches Max_Percent.
    /// </summary>
    private int getPercent(GameObject berry)
    {
        int Percent = 0;
        if (berry.GetComponent<Berry_Script>().myChild != null)
        {
            GameObject ico = berry.GetComponent<Berry_Script>().myChild;
            Percent = ico.GetComponent<Sale_Script>().getPercent();
        }
        return Percent;
    }

    /// <summary>
    /// Lowers the displayed goal by one but never below 0; int.Parse throws if the text is not an
    /// integer.
    /// </summary>
    private void Diminish_Mission()
    {
        int Condition = int.Parse(txtCondition.text.Trim());
        if (Condition > 0)
        {
            txtCondition.text = (Condition - 1) + "";
        }
    }

    void OnComplete_Move_To_Board(GameObject berry)
    {
        Destroy(berry);
    }
}
