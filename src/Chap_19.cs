/*
 * Combines the ladybird and spider levels on one board with two counters: Condition_1 for webs and
 * Condition_2 for ladybirds. Condition_Win holds the ladybird and web counts split by '-', and the
 * special-position table lists ladybirds first, then webs, then spiders. Each turn,
 * Action_Begin_Check_Again removes beaten ladybirds and spiders, and Action_End_Check_Again moves
 * a random spider and may move a ladybird. Check_Finish_Level reports a win only when both
 * counters are at 0 or below. Static hooks on LadyBird_Script and Spider_Script raise the matching
 * counter when they are invoked.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
public class Chap_19 : Control_Matrix_Script
{
    public GameObject _Spider;
    public GameObject _Wel;
    public GameObject _LadyBird_1;
    public GameObject _LadyBird_2;
    public GameObject _LadyBird_3;
    public GameObject Pos_1;
    public GameObject Pos_2;
    public GameObject Pos_3;
    private Hashtable tbl_Position_Special;
    /// <summary>
    /// Parsed from Condition_Win; these seed the two counters and split the position table into
    /// groups.
    /// </summary>
    private int LadyBird_Mission;
    private int Spider_Mission;
    private ArrayList lst_LadyBird;
    private ArrayList lst_Spider;
    int _Count_Init;
    private bool Allow_Move;
    /// <summary>
    /// These two texts replace the base txtCondition, and every count in this level goes through
    /// them.
    /// </summary>
    private Text txtCondition_Wel;
    private Text txtCondition_LadyBird;
    public void OnLevelWasLoaded(int level)
    {
        base.OnLevelWasLoaded(level);
        // Init_Special must run first because it parses LadyBird_Mission and Spider_Mission, which
        // InitBoard_Mission then writes into the counters. If the two calls were swapped, both
        // counters would show 0.
        Init_Special();
        InitBoard_Mission();
    }

    public void Start()
    {
        // Fly_In_LoadGame runs 0.5 s later and reads the ladybird list and position table filled
        // by Init_Special.
        Invoke("Fly_In_LoadGame", 0.5f);
        LadyBird_Script.Action_Add_LadyBird = Action_Add_LadyBird_While_Born;
        Spider_Script.Action_Add_Wel = Action_Add_Wel;
    }
    protected override void InitBoard_Mission()
    {
        GameObject boardCondition = Instantiate(Board_Mission, Board_Condition.position, Quaternion.identity, MainPanel) as GameObject;
        // GameObject.Find looks up active objects by name, so the board made above must provide
        // objects named Condition_1 and Condition_2.
        txtCondition_Wel = GameObject.Find("Condition_1").GetComponent<Text>();
        txtCondition_LadyBird = GameObject.Find("Condition_2").GetComponent<Text>();
        // Spider_Mission is the second number of Condition_Win, so the web counter starts at the
        // web count.
        txtCondition_Wel.text = Spider_Mission.ToString();
        txtCondition_LadyBird.text = LadyBird_Mission.ToString();
    }

    public override  void Init_Special()
    {
        lst_LadyBird = new ArrayList();
        lst_Spider = new ArrayList();
        tbl_Position_Special = MySetting.CURRENT_LEVEL.Table_Postion_Special();
        //Đọc dữ liệu trong table được Count_LadyBird| Count_Web|Vi_tri_pos_LadyBird_1|Vi_tri_pos_LadyBird_2|...|Vi_tri_Web_1|Vi_tri_Web_2...
        string quantityPosition = MySetting.CURRENT_LEVEL.Condition_Win.Trim();        
        // For example, "2-3" gives LadyBird_Mission 2 and Spider_Mission 3. With 7 entries,
        // entries 0-1 become ladybirds, 2-4 webs and 5-6 spiders. A string without '-' makes index
        // 1 throw.
        string[] quantityPosition_Spl = quantityPosition.Split('-');
        LadyBird_Mission = int.Parse(quantityPosition_Spl[0].Trim());
        Spider_Mission = int.Parse(quantityPosition_Spl[1].Trim());
        for ( int i = 0; i< tbl_Position_Special.Count; i++)
        {
            Hashtable childTb = tbl_Position_Special[i] as Hashtable;
            int x = (int)childTb["X"];
            int y = (int)childTb["Y"];
            // The checks run from the highest range down, so each index falls into exactly one
            // group.
            if(i>= LadyBird_Mission + Spider_Mission)
            {
                Init_Spider(x, y);
            }
            else if (i >= LadyBird_Mission)
            {
                Init_Wel(x, y);
            }
            else
            {
                // Ladybirds take the lowest indices, which lets Fly_In_LoadGame pair
                // lst_LadyBird[i] with table entry i.
                Init_LadyBird_In_LoadGame(i);
            }
        }
    }
    public override bool Action_Begin_Remove_Berry(GameObject berryRemove)
    {
        berryRemove.AddComponent<CircleCollider2D>();
        berryRemove.GetComponent<CircleCollider2D>().radius = 35;
        berryRemove.GetComponent<CircleCollider2D>().isTrigger = true;
        // Only a child tagged "Wel" lowers the web counter and is destroyed; a ladybird or spider
        // child stays in place.
        if (berryRemove.GetComponent<Berry_Script>().myChild != null && berryRemove.GetComponent<Berry_Script>().myChild.tag!=null && berryRemove.GetComponent<Berry_Script>().myChild.tag == "Wel")
        {
            int count = int.Parse(txtCondition_Wel.text.Trim());
            if (count > 0)
                txtCondition_Wel.text = (count - 1) + string.Empty;
            Destroy(berryRemove.GetComponent<Berry_Script>().myChild);
        }
        return base.Action_Begin_Remove_Berry(berryRemove);
    }
    public override void Action_Begin_Check_Again()
    {
        for (int i = 0; i < lst_LadyBird.Count; i++)
        {
            GameObject objLadyBird = lst_LadyBird[i] as GameObject;
            if (objLadyBird.GetComponent<LadyBird_Script>().heath <= 0)
            {
                Action_Remove_LadyBird(objLadyBird);
                // i is checked again after RemoveAt.
                lst_LadyBird.RemoveAt(i--);
            }
        }
        // Spiders are pruned after ladybirds in the same pass, and removing a spider changes
        // neither counter.
        for (int i = 0; i < lst_Spider.Count; i++)
        {
            GameObject Item_ScriptSpider = lst_Spider[i] as GameObject;
            if (Item_ScriptSpider.GetComponent<Spider_Script>().heath <= 0)
            {
                Action_Remove_Spider(Item_ScriptSpider);
                lst_Spider.RemoveAt(i--);
            }
        }
    }

    //Action after remove step1 and begin step2
    public override void Action_End_Check_Again()
    {
        // Drawn up front for the ladybird chance; the spider move below does not depend on it.
        int i = Random.Range(0, 2);
        // A random spider moves on every call while any remain.
        if(lst_Spider.Count>0)
        {
            int indexLadyBird = Random.Range(0, lst_Spider.Count);
            GameObject objLadyBird = lst_Spider[indexLadyBird] as GameObject;
            objLadyBird.GetComponent<Spider_Script>().Move();
        }
        // A ladybird moves on about half the calls, and Allow_Move limits this to at most once per
        // finish check.
        if (i == 0 && Allow_Move && lst_LadyBird.Count > 0 && _Count_Init < 3)
        {
            Allow_Move = false;
            int indexLadyBird = Random.Range(0, lst_LadyBird.Count);
            GameObject objLadyBird = lst_LadyBird[indexLadyBird] as GameObject;
            StartCoroutine(objLadyBird.GetComponent<LadyBird_Script>().Move_Next());
            _Count_Init++;
        }
        _Count_Init = 0;
        base.Action_End_Check_Again();
    }
    //Coditon win game
    public override bool Check_Finish_Level()
    {
        // As a side effect, each finish check re-arms the ladybird move.
        Allow_Move = true;
        int CountCondition_Wel = int.Parse(txtCondition_Wel.text.Trim());
        int CountCondition_LadyBird = int.Parse(txtCondition_LadyBird.text.Trim());
        // Both goals must be met; a single counter at 0 does not end the level.
        if (CountCondition_Wel <= 0 && CountCondition_LadyBird<=0)
        {
            return true;
        }
        return false;
    }

    /***************Lady_Bird********************/
    private void Action_Remove_LadyBird(GameObject _ladyBird)
    {
        // The parents are read before SetParent moves the ladybird under MainPanel.
        GameObject parentOfLadyBird = _ladyBird.transform.parent.parent.gameObject;
        GameObject parentBerryOfLadyBird = _ladyBird.transform.parent.gameObject;

        iTween.MoveTo(_ladyBird, iTween.Hash("position", Board_Condition.position, "time", 0.7f, "easetype", iTween.EaseType.easeInSine, "oncomplete", "OnComplete_MoveDestroy"));
        _ladyBird.transform.SetParent(MainPanel);

        parentBerryOfLadyBird.GetComponent<Berry_Script>().myChild = null;

        parentOfLadyBird.GetComponent<Slot_Script>().IsLock = false;

        // Removing a ladybird lowers only the ladybird counter, floored at 0.
        int count = int.Parse(txtCondition_LadyBird.text.Trim());
        if (count > 0)
            txtCondition_LadyBird.text = (count - 1) + string.Empty;
    }
    private void Action_Remove_Spider(GameObject _spider)
    {
        GameObject parentOfSpider = _spider.transform.parent.parent.gameObject;
        GameObject parentBerryOfSpider = _spider.transform.parent.gameObject;
        iTween.MoveTo(_spider, iTween.Hash("position", Board_Condition.position, "time", 0.7f, "easetype", iTween.EaseType.easeInSine, "oncomplete", "OnComplete_MoveDestroy"));
        _spider.transform.SetParent(MainPanel);
        parentBerryOfSpider.GetComponent<Berry_Script>().myChild = null;
        // Removing a spider unlocks its slot and leaves both counters unchanged.
        parentOfSpider.GetComponent<Slot_Script>().IsLock = false;
    }
    /*******************Init_Setting_By_Level*******************/
    private void Init_LadyBird_In_LoadGame(int index)
    {
        // Spawns as in the ladybird level: a random start among Pos_1..Pos_3, with the prefab
        // cycling by index % 3.
        int ramdonPos = Random.Range(0, 3);
        Vector3 posInset = Pos_1.transform.position;
        switch (ramdonPos)
        {
            case 0:
                posInset = Pos_1.transform.position;
                break;
            case 1:
                posInset = Pos_2.transform.position;
                break;
            case 2:
                posInset = Pos_3.transform.position;
                break;
            default:
                posInset = Pos_1.transform.position;
                break;
        }
        GameObject item_LadyBird = null;
        switch (index % 3)
        {
            case 0:
                item_LadyBird = Instantiate(_LadyBird_1, posInset, Quaternion.identity, MainPanel) as GameObject;
                break;
            case 1:
                item_LadyBird = Instantiate(_LadyBird_2, posInset, Quaternion.identity, MainPanel) as GameObject;
                break;
            case 2:
                item_LadyBird = Instantiate(_LadyBird_3, posInset, Quaternion.identity, MainPanel) as GameObject;
                break;
            default:
                item_LadyBird = Instantiate(_LadyBird_1, posInset, Quaternion.identity, MainPanel) as GameObject;
                break;
        }
        item_LadyBird.GetComponent<Animator>().SetBool("isWait", true);
        item_LadyBird.GetComponent<Animator>().SetBool("isFly", true);

        lst_LadyBird.Add(item_LadyBird);
    }
    /***************Spider_Wel********************/
    private void Init_Wel(int x, int y)
    {
        GameObject nodeIsSearch = Params.MATRIX_BERRY[x, y].transform.GetChild(0).gameObject;
        GameObject item = Instantiate(_Wel, Params.MATRIX_BERRY[x, y].transform.position, Quaternion.identity, nodeIsSearch.transform) as GameObject;
        nodeIsSearch.GetComponent<Berry_Script>().myChild = item;
        item.GetComponent<Animator>().SetTrigger("isWait");
    }
    private void Init_Spider(int x, int y)
    {
        GameObject nodeIsSearch = Params.MATRIX_BERRY[x, y].transform.GetChild(0).gameObject;
        GameObject item = Instantiate(_Spider, Params.MATRIX_BERRY[x, y].transform.position, Quaternion.identity, nodeIsSearch.transform) as GameObject;
        nodeIsSearch.GetComponent<Berry_Script>().myChild = item;
        // Only spiders lock their slot; webs leave it unlocked.
        Params.MATRIX_BERRY[x, y].IsLock = true;
        lst_Spider.Add(item);
    }

    /*********Load Game*********/
    public void Fly_In_LoadGame()
    {
        for (int i = 0; i < lst_LadyBird.Count; i++)
        {
            // Uses the integer keys 0..Count-1, which holds while the listed ladybirds are the
            // first table entries.
            Hashtable childTb = tbl_Position_Special[i] as Hashtable;
            int x = (int)childTb["X"];
            int y = (int)childTb["Y"];
            GameObject item_LadyBird = lst_LadyBird[i] as GameObject;
            item_LadyBird.GetComponent<LadyBird_Script>().Fly(x, y);
        }
    }

    /**********************Fuss*************************/
    private void Action_Add_Wel()
    {
        // Called through Spider_Script.Action_Add_Wel; it raises the web counter and leaves the
        // ladybird counter unchanged.
        int count = int.Parse(txtCondition_Wel.text.Trim());
        txtCondition_Wel.text = (count + 1) + string.Empty;
    }
    private void Action_Add_LadyBird_While_Born(GameObject _ladyBird)
    {
        // Newborns join the list, so they can be moved and pruned, and each raises the ladybird
        // counter by one.
        lst_LadyBird.Add(_ladyBird);
        int numberCondition = int.Parse(txtCondition_LadyBird.text.Trim());
        txtCondition_LadyBird.text = (numberCondition + 1) + string.Empty;
    }
}
