/*
 * Runs a level where ladybirds sit on berries and the on-screen counter drops as each one is
 * beaten. Init_Special spawns one ladybird per special-position entry at a random start point, and
 * Start later flies each one to its entry's cell. Each turn, Action_Begin_Check_Again pulls out
 * ladybirds whose heath reached 0, and Action_End_Check_Again may send one random ladybird moving.
 * Check_Finish_Level reports a win at a counter of 0 or less and re-arms Allow_Move. Ladybirds
 * born later arrive through the static LadyBird_Script hook, which adds them to the list and
 * raises the counter.
 */
using System.Collections;
using UnityEngine;
public class Chap_17 : Control_Matrix_Script
{
    public GameObject _LadyBird_1;
    public GameObject _LadyBird_2;
    public GameObject _LadyBird_3;
    public GameObject Pos_1;
    public GameObject Pos_2;
    public GameObject Pos_3;
    /// <summary>
    /// Fly_In_LoadGame reads this with the integer keys 0..Count-1, and entry i gives the cell for
    /// lst_LadyBird[i].
    /// </summary>
    private Hashtable tbl_Position_Special;
    /// <summary>
    /// Every Check_Finish_Level call sets this true, and starting a move sets it false, so at most
    /// one ladybird move starts between two finish checks.
    /// </summary>
    private bool Allow_Move;
    private ArrayList lst_LadyBird;
    int _Count_Init;
    public void OnLevelWasLoaded(int level)
    {
        base.OnLevelWasLoaded(level);
        InitBoard_Mission();
        Init_Special();
    }
    public void Start()
    {
        // Fly_In_LoadGame runs 0.5 s later and reads lst_LadyBird and tbl_Position_Special, which
        // Init_Special must have filled by then.
        Invoke("Fly_In_LoadGame", 0.5f);
        // The hook is static, so ladybirds born later are reported to the last level object that
        // set it.
        LadyBird_Script.Action_Add_LadyBird = Action_Add_LadyBird_While_Born;
    }
    public override void Init_Special()
    {
        lst_LadyBird = new ArrayList();
        tbl_Position_Special = MySetting.CURRENT_LEVEL.Table_Postion_Special();
        for (int i = 0; i < tbl_Position_Special.Count; i++)
        {
            Init_LadyBird_In_LoadGame(i);            
        }
    }
    public override bool Action_Begin_Remove_Berry(GameObject berryRemove)
    {
        berryRemove.AddComponent<CircleCollider2D>();
        berryRemove.GetComponent<CircleCollider2D>().radius = 35;
        berryRemove.GetComponent<CircleCollider2D>().isTrigger = true;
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
                // RemoveAt shifts the next item down to index i, so i is checked again.
                lst_LadyBird.RemoveAt(i--);
            }
        }
    }
    public override void Action_End_Check_Again()
    {
        int i = Random.Range(0, 2);
        // Random.Range(0, 2) with ints gives 0 or 1. A move is therefore tried on about half the
        // turns, and only when Allow_Move was re-armed and a ladybird remains.
        if (i == 0 && Allow_Move && lst_LadyBird.Count > 0 && _Count_Init < 3)
        {
            Allow_Move = false;
            int indexLadyBird = Random.Range(0, lst_LadyBird.Count);
            GameObject objLadyBird = lst_LadyBird[indexLadyBird] as GameObject;
            // Move_Next runs as a coroutine on this component, so it goes on over later frames
            // after this method and the base call return.
            StartCoroutine(objLadyBird.GetComponent<LadyBird_Script>().Move_Next());
            _Count_Init++;
        }
        _Count_Init = 0;
        base.Action_End_Check_Again();
    }
    public override bool Check_Finish_Level()
    {
        // As a side effect, every finish check re-arms the ladybird move for the next
        // Action_End_Check_Again.
        Allow_Move = true;
        int CountCondition = int.Parse(txtCondition.text.Trim());
        if (CountCondition <= 0)
        {
            return true;
        }
        return false;
    }
    //Hàm xử lí khi Ladybird có heat = 0
    private void Action_Remove_LadyBird(GameObject _ladyBird)
    {
        // Both parents are read before SetParent moves the ladybird under MainPanel; after that,
        // transform.parent would no longer lead to the berry and slot.
        GameObject parentOfLadyBird = _ladyBird.transform.parent.parent.gameObject;
        GameObject parentBerryOfLadyBird = _ladyBird.transform.parent.gameObject;

        // When the 0.7 s move to the condition board ends, iTween sends OnComplete_MoveDestroy to
        // the ladybird.
        iTween.MoveTo(_ladyBird, iTween.Hash("position", Board_Condition.position, "time", 0.7f, "easetype", iTween.EaseType.easeInSine, "oncomplete", "OnComplete_MoveDestroy"));
        _ladyBird.transform.SetParent(MainPanel);

        // Detaches the ladybird from its berry, then unlocks the slot two levels up.
        parentBerryOfLadyBird.GetComponent<Berry_Script>().myChild = null;

        parentOfLadyBird.GetComponent<Slot_Script>().IsLock = false;

        int count = int.Parse(txtCondition.text.Trim());
        // The counter is floored at 0, so a counter of 0 stays 0.
        if(count>0)
        txtCondition.text = (count - 1) + string.Empty;
    }
    /*******************Init_Setting_By_Level*******************/
    private void Init_LadyBird_In_LoadGame(int index)
    {
        // The int overload gives 0, 1 or 2, so each of Pos_1..Pos_3 is equally likely.
        int ramdonPos = Random.Range(0, 3);
        Vector3 posInset = Pos_1.transform.position;
        switch (ramdonPos)
        {
            case 0: posInset = Pos_1.transform.position;
                break;
            case 1: posInset = Pos_2.transform.position;
                break;
            case 2: posInset = Pos_3.transform.position;
                break;
            default:posInset = Pos_1.transform.position;
                break;
        }
        GameObject item_LadyBird = null;
        // Prefabs cycle by index: 0 gives _LadyBird_1, 1 gives _LadyBird_2, 2 gives _LadyBird_3,
        // and 3 gives _LadyBird_1 again.
        switch (index % 3 )
        {
            case 0: item_LadyBird = Instantiate(_LadyBird_1, posInset, Quaternion.identity, MainPanel) as GameObject;
                break;
            case 1: item_LadyBird = Instantiate(_LadyBird_2, posInset, Quaternion.identity, MainPanel) as GameObject;
                break;
            case 2: item_LadyBird = Instantiate(_LadyBird_3, posInset, Quaternion.identity, MainPanel) as GameObject;
                break;
            default: item_LadyBird = Instantiate(_LadyBird_1, posInset, Quaternion.identity, MainPanel) as GameObject;
                break;
        }
        item_LadyBird.GetComponent<Animator>().SetBool("isWait", true);
        item_LadyBird.GetComponent<Animator>().SetBool("isFly", true);

        lst_LadyBird.Add(item_LadyBird);
    }
    // được gọi tại hàm Start
    public void Fly_In_LoadGame()
    {
        for (int i = 0; i < lst_LadyBird.Count; i++)
        {
            // Looks up entry i by integer key, so list order must match table order. That holds
            // for the ladybirds made in Init_Special.
            Hashtable childTb = tbl_Position_Special[i] as Hashtable;
            int x = (int)childTb["X"];
            int y = (int)childTb["Y"];
            GameObject item_LadyBird = lst_LadyBird[i] as GameObject;
            item_LadyBird.GetComponent<LadyBird_Script>().Fly(x, y);
        }
    }
    //Action while ladybird born
    private void Action_Add_LadyBird_While_Born(GameObject _ladyBird)
    {
        // Newborns join lst_LadyBird, so later checks and moves include them, and each one raises
        // the goal by one.
        lst_LadyBird.Add(_ladyBird);
        int numberCondition = int.Parse(txtCondition.text.Trim());
        txtCondition.text = (numberCondition + 1) + string.Empty;
    }
}
