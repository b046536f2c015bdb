/*
 * Runs a level with webs and spiders placed from the special-position table, won when the counter
 * reaches 0 or less. The first Condition_Win entries become webs. The rest become spiders, which
 * lock their slot and go into lst_Spider. Removing a berry that carries a child lowers the counter
 * and destroys that child. Each turn one random spider is told to Move, and spiders whose heath
 * reaches 0 are pulled out and their slot unlocked. The static Spider_Script.Action_Add_Wel hook
 * raises the counter by one each time it is invoked.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class Chap_18 : Control_Matrix_Script
{
    public GameObject _Spider;
    public GameObject _Wel;
    /// <summary>
    /// Holds only spiders; webs are reached only through their berry's myChild.
    /// </summary>
    private ArrayList lst_Spider;
    public void OnLevelWasLoaded(int level)
    {
        base.OnLevelWasLoaded(level);
        InitBoard_Mission();
        Init_Special();
        // The hook is static, so the last level object to set it receives every call.
        Spider_Script.Action_Add_Wel = Action_Add_Wel;
    }
    public override void Init_Special()
    {
        Hashtable tbl = MySetting.CURRENT_LEVEL.Table_Postion_Special();
        // Here Condition_Win is read as one integer. For example, "2" with 5 table entries makes
        // webs at entries 0 and 1 and spiders at 2, 3 and 4.
        int countWel = int.Parse(MySetting.CURRENT_LEVEL.Condition_Win.Trim());
        lst_Spider = new ArrayList();
        for (int i = 0; i< tbl.Count; i++)
        {
            // Entries are looked up by integer key, so the table must be keyed 0..Count-1.
            Hashtable childTb = tbl[i] as Hashtable;
            int x = (int)childTb["X"];
            int y = (int)childTb["Y"];
            if (i<countWel)
            {
                Init_Wel(x, y);
            }
            else
            {
                Init_Spider(x, y);
            }
        }
    }
    public override bool Action_Begin_Remove_Berry(GameObject berryRemove)
    {
        berryRemove.AddComponent<CircleCollider2D>();
        berryRemove.GetComponent<CircleCollider2D>().radius = 35;
        berryRemove.GetComponent<CircleCollider2D>().isTrigger = true;
        // Any child on the removed berry counts: the counter drops by one (never below 0), and the
        // child is destroyed before the base removal runs.
        if(berryRemove.GetComponent<Berry_Script>().myChild!=null)
        {
            int count = int.Parse(txtCondition.text.Trim());
            if(count>0)
            txtCondition.text = (count - 1) + string.Empty;
            Destroy(berryRemove.GetComponent<Berry_Script>().myChild);
        }
        return base.Action_Begin_Remove_Berry(berryRemove);
    }
    public override void Action_Begin_Check_Again()
    {
        for (int i = 0; i < lst_Spider.Count; i++)
        {
            GameObject Item_ScriptSpider = lst_Spider[i] as GameObject;
            if(Item_ScriptSpider.GetComponent<Spider_Script>().heath<=0)
            {
                Action_Remove_Spider(Item_ScriptSpider);
                // As in the ladybird loop, i is checked again after RemoveAt.
                lst_Spider.RemoveAt(i--);
            }
        }
    }
    private void Action_Remove_Spider(GameObject _spider)
    {
        GameObject parentOfSpider = _spider.transform.parent.parent.gameObject;
        GameObject parentBerryOfSpider = _spider.transform.parent.gameObject;
        // The parents were captured above because SetParent moves the spider under MainPanel.
        // After the 0.7 s tween, iTween sends OnComplete_MoveDestroy to the spider.
        iTween.MoveTo(_spider, iTween.Hash("position", Board_Condition.position, "time", 0.7f, "easetype", iTween.EaseType.easeInSine, "oncomplete", "OnComplete_MoveDestroy"));
        _spider.transform.SetParent(MainPanel);
        parentBerryOfSpider.GetComponent<Berry_Script>().myChild = null;
        // The counter is left unchanged here; only the berry removal path lowers it.
        parentOfSpider.GetComponent<Slot_Script>().IsLock = false;
    }
    /*************************Init Dat==================*/
    private void Init_Wel(int x, int y)
    {
        GameObject nodeIsSearch = Params.MATRIX_BERRY[x, y].transform.GetChild(0).gameObject;
        // Placed at the slot's position but parented under the berry node, whose myChild then
        // points at it.
        GameObject item = Instantiate(_Wel, Params.MATRIX_BERRY[x, y].transform.position, Quaternion.identity, nodeIsSearch.transform) as GameObject;
        nodeIsSearch.GetComponent<Berry_Script>().myChild = item;
        item.GetComponent<Animator>().SetTrigger("isWait");
    }
    private void Init_Spider(int x, int y)
    {
        GameObject nodeIsSearch = Params.MATRIX_BERRY[x, y].transform.GetChild(0).gameObject;
        GameObject item = Instantiate(_Spider, Params.MATRIX_BERRY[x, y].transform.position, Quaternion.identity, nodeIsSearch.transform) as GameObject;
        nodeIsSearch.GetComponent<Berry_Script>().myChild = item;
        // Only spiders lock their slot, and Action_Remove_Spider unlocks it through the spider's
        // grandparent.
        Params.MATRIX_BERRY[x, y].IsLock = true;
        lst_Spider.Add(item);
    }
    public override void Action_End_Check_Again()
    {
        // While any spider remains, every end of check moves one at random, with no chance roll.
        if (lst_Spider.Count > 0)
        {
            int indexLadyBird = Random.Range(0, lst_Spider.Count);
            GameObject objLadyBird = lst_Spider[indexLadyBird] as GameObject;
            objLadyBird.GetComponent<Spider_Script>().Move();
        }
        base.Action_End_Check_Again();
    }
    public override bool Check_Finish_Level()
    {
        int countCondition = int.Parse(txtCondition.text);
        if (countCondition <= 0)
        {
            return true;
        }
        return false;
    }

    /**************Fuss***************/
    private void Action_Add_Wel()
    {
        int count = int.Parse(txtCondition.text.Trim());
        txtCondition.text = (count + 1) + string.Empty;
    }
}
