using LitJson;
using System.Collections;
using UnityEngine;
/// <summary>
/// Bug level: bugs sit on berries, clearing a berry with a bug lowers the counter, and new bugs can
/// spread upward at the end of a turn.
/// </summary>
public class Chap_16 : Control_Matrix_Script
{
    public GameObject _Bugs;
    int _Count_Init;

    public void OnLevelWasLoaded(int level)
    {
        base.OnLevelWasLoaded(level);
        InitBoard_Mission();
        Init_Special();
    }

    public override void Init_Special()
    {
        // Each entry holds an "X" and "Y" that are used as the first and second index of
        // MATRIX_BERRY.
        Hashtable tbl = MySetting.CURRENT_LEVEL.Table_Postion_Special();
        foreach (DictionaryEntry item in tbl)
        {
            Hashtable childTb = item.Value as Hashtable;
            int x = (int)childTb["X"];
            int y = (int)childTb["Y"];
            Init_Bugs(x, y, true);
        }
    }
    public override bool Action_Begin_Remove_Berry(GameObject berryRemove)
    {
        // Only a berry that carries a creature in myChild counts toward the goal.
        if (berryRemove.GetComponent<Berry_Script>().myChild != null)
        {
            Diminish_Condition();
        }
        return base.Action_Begin_Remove_Berry(berryRemove);
    }
    public override void Action_End_Check_Again()
    {
        //Ramdon và check điều kiện
        int i = UnityEngine.Random.Range(1, 4);
        // Range(1, 4) gives 1, 2 or 3, so spreading happens on 1 or 3 (two in three). It is capped
        // at two turns in a row, and any turn without spreading resets the count.
        if (i % 2 == 1 && _Count_Init < 2)
        {
            //Insert thêm bọ
            for (int width = 0; width < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; width++)
            {
                // Stops at Height - 1 because each cell is compared with the one below it at
                // height + 1.
                for (int height = 0; height < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - 1; height++)
                {
                    GameObject nodeIsSearch = Params.MATRIX_BERRY[height, width].transform.GetChild(0).gameObject;
                    GameObject nodeAbove = Params.MATRIX_BERRY[height + 1, width].transform.GetChild(0).gameObject;
                    // A bug spreads into a free cell directly above a bug, and each new bug raises
                    // the goal by one.
                    if (nodeAbove.GetComponent<Berry_Script>().myChild != null && nodeIsSearch.GetComponent<Berry_Script>().myChild == null)
                    {
                        Init_Bugs(height, width, false);
                        Augment_Condition();
                    }
                }
            }
            _Count_Init++;
        }
        else
        {
            _Count_Init = 0;
        }
        base.Action_End_Check_Again();
    }
    public override bool Check_Finish_Level()
    {
        // The on-screen counter text is the only store of the goal, so it must always parse as an
        // integer.
        int countCondition = int.Parse(txtCondition.text.Trim());
        if (countCondition == 0)
        {
            return true;
        }
        return false;
    }
    private void Init_Bugs(int x, int y, bool byLoad)
    {
        GameObject nodeIsSearch = Params.MATRIX_BERRY[x, y].transform.GetChild(0).gameObject;
        GameObject item = Instantiate(_Bugs, nodeIsSearch.transform.position, Quaternion.identity, nodeIsSearch.transform) as GameObject;
        nodeIsSearch.GetComponent<Berry_Script>().myChild = item;
        if (byLoad)
        {
            item.GetComponent<Animator>().SetTrigger("Init_By_Load");
            item.GetComponent<Animator>().SetTrigger("Is_Wait");
        }
        else
        {
            item.GetComponent<Animator>().SetTrigger("Init_By_Bugs");
            item.GetComponent<Animator>().SetTrigger("Is_Wait");
        }
    }
    //Handle UI
    private void Augment_Condition()
    {
        int count = int.Parse(txtCondition.text.Trim());
        txtCondition.text = (count + 1) + string.Empty;
    }
    /// <summary>
    /// Clamped at zero so clearing extra bugs never makes the goal negative.
    /// </summary>
    private void Diminish_Condition()
    {
        int count = int.Parse(txtCondition.text.Trim());
        if (count > 0)
            txtCondition.text = (count - 1) + string.Empty;
    }
}
