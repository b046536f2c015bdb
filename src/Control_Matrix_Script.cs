/*
 * Runs the berry board's turn cycle, from a finished drag through the cascade back to waiting for
 * input. Slot_Script calls End_Drog_Berry, which retargets the drop to the adjacent cell in the
 * drag direction and swaps the two berry objects. After a delay it checks special berries or line
 * matches and queues matched cells in tblBerryRemove. Queued berries fly to the basket under their
 * column, surviving berries fall and new ones drop in from hidden slots, and CheckWinAgain repeats
 * the cycle while any cell still scores. At the end it waits for every flight to land, checks the
 * level finish and rebuilds the hint list. Slot_Script's static BERRY_DRAG and BERRY_DROP and the
 * static _LOCK_MOVE are shared with other scripts, and the virtual Action_* hooks let subclasses
 * change removal, sorting and finish rules.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using LitJson;

public class Control_Matrix_Script : MonoBehaviour
{

    /// <summary>
    /// Seconds without a hint before FixedUpdate pulses a suggested berry; compared against
    /// time_count_Suggest.
    /// </summary>
    protected const float time_Suggest = 2.0f;
    /// <summary>
    /// Hint candidates keyed by the int insertion count, so keys run from 0 to Count-1; each value
    /// is a Hashtable with "X" (row) and "Y" (column). FixedUpdate picks a random key in that
    /// range, so entries must only be appended with Count as key or cleared as a whole.
    /// </summary>
    protected Hashtable tbl_Suggest = new Hashtable();

    [SerializeField]
    protected GameObject[] arrayBerry;
    [SerializeField]
    protected GameObject[] Slot_Hiden;

    [SerializeField]
    protected Grid_Basket_Script gridBasket;

    protected Transform MainPanel;
    protected Transform Board_Condition;

    public GameObject Water;
    public GameObject Leaf;
    public GameObject Board_Mission;
    public GameObject Panel_Guide;
    protected Text txtCondition;

    /// <summary>
    /// Static flags shared with other scripts. While _LOCK_MOVE is true the hint pulse is
    /// suppressed; this class clears it in the early exit of End_Drog_Berry and in
    /// Reset_Drag_Drop_And_Unlock_Move when Unlock is true.
    /// </summary>
    public static bool _LOCK_MOVE;
    public static int _FINISH_COUNT;

    /// <summary>
    /// Cells queued for removal in the current round, keyed by the cell number row * Height + col,
    /// with the Slot_Script as value. add_Berry_Remove_To_List writes to it and bumps
    /// numBerryMoveBottom each time. Hashtable.Add throws on a duplicate key, so callers that can
    /// reach a cell twice check ContainsKey first.
    /// </summary>
    protected Hashtable tblBerryRemove;
    /// <summary>
    /// Cells whose special effect already fired this round; Remove_Berry_Special checks it so
    /// chains of specials that trigger each other stop instead of recursing endlessly.
    /// </summary>
    protected Hashtable tblBerrySpecial;
    /// <summary>
    /// Leaf-sweep jobs created by level-1 specials, keyed 0..n-1 in creation order and replayed by
    /// index in Begin_Move_Berry_To_Basket.
    /// </summary>
    protected Hashtable tbl_Berry_Level_2_Remove = new Hashtable();
    /// <summary>
    /// Pending upgrades from strong matches, each a Hashtable with _X, _Y, _ID and _LevelUp; they
    /// are applied only after removal so the new special berry lands in a freed cell.
    /// </summary>
    protected ArrayList arrayBerryUpLevel;
    /// <summary>
    /// Expected number of berries flying to the baskets; numBerryMovedBottom counts arrivals.
    /// Wait_Insert_Sort_Basket polls until the two meet, so every skipped removal must lower this
    /// count.
    /// </summary>
    protected int numBerryMoveBottom;
    protected int numBerryMovedBottom;

    /// <summary>
    /// Total empty cells to refill in the current pass, counted in CheckAddBerry.
    /// </summary>
    protected int numBerryAdd;

    /// <summary>
    /// Refill tweens finished so far; CompleteMove_Add compares it with numBerryAdd to start the
    /// next check once.
    /// </summary>
    protected int numBerrryWasAdd;
    protected Hashtable tblPosWasSort;

    /// <summary>
    /// World-space offset of a 36-unit local step from cell [0,0], set by Caculator_Pos_For_Child
    /// and used as the spacing between leaf particles.
    /// </summary>
    protected float Sub_Child_X;
    protected float Sub_Child_Y;

    /// <summary>
    /// Seconds accumulated since the last hint pulse or the last finished turn.
    /// </summary>
    protected float time_count_Suggest = 0;

    /// <summary>
    /// Num_Anim_Leaf counts queued leaf sweeps and Num_Anim_Leaf_Was_Action counts finished ones;
    /// Begin_Move_Berry_To_Basket does not start basket removal until they are equal.
    /// </summary>
    protected int Num_Anim_Leaf = 0;
    protected int Num_Anim_Leaf_Was_Action = 0;

    /// <summary>
    /// Wait before a leaf sweep starts: 0 for the first sweep of a round, then 0.02 s for each
    /// later one.
    /// </summary>
    protected float delay_leaf_fall = 0;

    /// <summary>
    /// Unity calls this after a scene loads. It hooks the drop handler, creates fresh per-turn
    /// tables, looks up scene objects by name and measures cell spacing from Params.MATRIX_BERRY[0,
    /// 0], so the matrix must already be filled by then. The playable-move scan is deferred through
    /// Invoke rather than run in place.
    /// </summary>
    public void OnLevelWasLoaded(int level)
    {
        // Slot_Script invokes this delegate when a drag ends, which starts each turn.
        Slot_Script.End_Drop_Item_Handler = this.End_Drog_Berry;

        this.tblBerryRemove = new Hashtable();
        this.tblBerrySpecial = new Hashtable();

        this.arrayBerryUpLevel = new ArrayList();

        this.MainPanel = GameObject.Find("Panel").transform;

        this.gridBasket = GameObject.Find("BASKET ALL").gameObject.GetComponent<Grid_Basket_Script>();

        this.Slot_Hiden = GameObject.Find("Slot_Hiden_All").gameObject.GetComponent<Slot_Hiden_All_Script>().Slot_Hiden;
        this.Board_Condition = GameObject.Find("Board").gameObject.transform;

        Caculator_Pos_For_Child(Params.MATRIX_BERRY[0, 0].gameObject);

        Init_Panel_Guide();
        this.Invoke("checkCanPlayCountinue", 0f);
    }

    void Awake()
    {

    }
    public void FixedUpdate()
    {
        // Adds a fixed 0.02 s per call, matching Unity's default fixed timestep, so 2.0 s is
        // reached after about 100 calls.
        this.time_count_Suggest += 0.02f;
        if (this.time_count_Suggest >= time_Suggest && this.tbl_Suggest.Count > 0 && !_LOCK_MOVE)
        {
            // The int overload of Random.Range excludes its maximum, so pos is always an existing
            // key from 0 to Count-1.
            int pos = UnityEngine.Random.Range(0, this.tbl_Suggest.Count);
            Hashtable temp = this.tbl_Suggest[pos] as Hashtable;
            int xPos = (int)temp["X"];
            int yPos = (int)temp["Y"];
            GameObject g = Params.MATRIX_BERRY[xPos, yPos].gameObject;
            // Fires the "isSelect" trigger on the berry sprite (the slot's first child) as the
            // hint, then restarts the timer.
            g.transform.GetChild(0).GetComponent<Animator>().SetTrigger("isSelect");
            this.time_count_Suggest = 0;
        }
    }
    protected virtual void InitBoard_Mission()
    {
        // Spawns the mission board at the Board anchor under the main panel and lowers it 0.1
        // units. The lookup of "Condition_1" must follow the Instantiate so the new board's text
        // object is found, and then it shows the level's win condition.
        GameObject boardInit = Instantiate(this.Board_Mission, this.Board_Condition.position, Quaternion.identity, this.MainPanel) as GameObject;
        Vector3 pos = boardInit.transform.position;
        pos.y -= 0.1f;
        boardInit.transform.position = pos;
        this.txtCondition = GameObject.Find("Condition_1").GetComponent<Text>();
        this.txtCondition.text = MySetting.CURRENT_LEVEL.Condition_Win;
    }
    protected virtual void Init_Panel_Guide()
    {
        // The guide shows only on the first level of each chapter: with LEVEL_IN_CHAPTER 10,
        // LEVEL_LOAD 1, 11 and 21 give remainder 1.
        if (Panel_Guide != null && Scene_1_Manager.LEVEL_LOAD % Chapter.LEVEL_IN_CHAPTER == 1)
        {
            GameObject panel = Instantiate(Panel_Guide, this.MainPanel.position, Quaternion.identity, this.MainPanel) as GameObject;
        }
    }

    protected void End_Drog_Berry()
    {
        // Per-turn tables and counters are reset first so nothing left from the previous cascade
        // leaks into this one.
        ClearLog();
        this.tblBerryRemove.Clear();
        this.tblBerrySpecial.Clear();
        this.tbl_Berry_Level_2_Remove.Clear();
        this.numBerryMoveBottom = 0;
        this.numBerryMovedBottom = 0;
        Num_Anim_Leaf = 0;
        Num_Anim_Leaf_Was_Action = 0;
        delay_leaf_fall = 0;

        // No drop target, or the berry was dropped on itself: cancel without moving and unlock
        // input immediately.
        if (Slot_Script.BERRY_DRAG == null || Slot_Script.BERRY_DROP == null || Slot_Script.BERRY_DRAG == Slot_Script.BERRY_DROP)
        {
            Slot_Script.BERRY_DROP = null;
            Slot_Script.BERRY_DRAG = null;

            _LOCK_MOVE = false;

            return;
        }

        // FindBerryMove has retargeted BERRY_DROP to the neighbour. The swap tweens for 0.4 s and
        // the match check waits 0.5 s, so it runs after the tween ends.
        if (FindBerryMove())
        {
            MoveBerry(0.4f);

            StartCoroutine(Check_After_Move(0.5f));
        }
        else
        {
            // The neighbour is off the board, locked or not movable: clear the drag state and
            // unlock at once.
            StartCoroutine(this.Reset_Drag_Drop_And_Unlock_Move(0.0f, true));
        }
    }
    protected bool FindBerryMove()
    {
        // Only the direction from drag to drop matters, not the distance, and a row difference
        // wins over a column difference. For example, drag (2,3) and drop (4,5) select (3,3). A
        // neighbour outside the matrix throws IndexOutOfRangeException, which the catch turns into
        // false.
        int xPos = Slot_Script.BERRY_DRAG.GetComponent<Slot_Script>().getX;
        int yPos = Slot_Script.BERRY_DRAG.GetComponent<Slot_Script>().getY;

        int xPos_drop = Slot_Script.BERRY_DROP.GetComponent<Slot_Script>().getX;
        int yPos_drop = Slot_Script.BERRY_DROP.GetComponent<Slot_Script>().getY;

        try
        {
            Slot_Script objMove;
            if (xPos_drop > xPos) //move to bottom
            {
                objMove = Params.MATRIX_BERRY[xPos + 1, yPos];
            }
            else if (xPos_drop < xPos) //move to top
            {
                objMove = Params.MATRIX_BERRY[xPos - 1, yPos];
            }
            else if (yPos_drop > yPos) //move to right
            {
                objMove = Params.MATRIX_BERRY[xPos, yPos + 1];
            }
            else //move to left
            {
                objMove = Params.MATRIX_BERRY[xPos, yPos - 1];
            }

            // The neighbour must be unlocked and movable; it then replaces BERRY_DROP so the swap
            // always involves two adjacent cells.
            if (!objMove.IsLock && objMove.IsMove)
            {
                Slot_Script.BERRY_DROP = objMove.gameObject;

                return true;
            }
            else
            {
                return false;
            }
        }
        catch
        {
            return false;
        }
    }
    protected void MoveBerry(float delay)
    {
        // Swaps the first children of the two slots: each berry tweens to the other slot and is
        // reparented at once, so child-based checks see the swap before the animation ends.
        // Calling it again swaps the berries back, which Check_After_Move does on a failed move.
        Transform itemDrag = Slot_Script.BERRY_DRAG.transform;
        Transform itemDrop = Slot_Script.BERRY_DROP.transform;

        GameObject BerryDrag = Slot_Script.BERRY_DRAG.transform.GetChild(0).gameObject;
        GameObject BerryDrop = Slot_Script.BERRY_DROP.transform.GetChild(0).gameObject;

        Vector3 pos_toDrop = itemDrop.position;
        Vector3 pos_toDrag = itemDrag.position;


        iTween.MoveTo(BerryDrag, pos_toDrop, delay);
        BerryDrag.transform.SetParent(itemDrop);

        iTween.MoveTo(BerryDrop, pos_toDrag, delay);
        BerryDrop.transform.SetParent(itemDrag);

        SoundManager.INSTANCE.Play_Berry_Move();
    }
    private IEnumerator Check_After_Move(float time)
    {
        yield return new WaitForSeconds(time);

        // Special combinations take precedence; line matches are checked only when no special
        // fired, and they are checked at both swapped cells so either end can score.
        bool check_special = check_berry_special(Slot_Script.BERRY_DRAG, Slot_Script.BERRY_DROP);

        bool check_1 = false;
        bool check_2 = false;
        if (!check_special)
        {

            check_1 = CheckWinAtPoint(Slot_Script.BERRY_DRAG.GetComponent<Slot_Script>().getX, Slot_Script.BERRY_DRAG.GetComponent<Slot_Script>().getY);
            check_2 = CheckWinAtPoint(Slot_Script.BERRY_DROP.GetComponent<Slot_Script>().getX, Slot_Script.BERRY_DROP.GetComponent<Slot_Script>().getY);
        }

        if (!check_1 && !check_2 && !check_special)
        {
            // Nothing scored: swap back over 0.2 s and wait for the unlock coroutine, which clears
            // the drag state after another 0.2 s.
            MoveBerry(0.2f);
            yield return StartCoroutine(this.Reset_Drag_Drop_And_Unlock_Move(0.2f, true));
        }
        else
        {
            // The board is about to change, so stale hints are dropped; checkCanPlayCountinue
            // refills them after the cascade.
            this.tbl_Suggest.Clear();
            StartCoroutine(this.Begin_Move_Berry_To_Basket());
        }
    }

    protected bool check_berry_special(GameObject itemDrag, GameObject itemDrop)
    {
        // Reads both berries' levels; non-BerryItem children count as 0, and a slot with no child
        // throws and returns false. Cases run in order: both at 3 or more queue every cell; one at
        // 3 or more queues itself, upgrades every berry sharing the partner's ID to level 2 and
        // queues them; both at 1 or more fire their level-1 and level-2 effects. A single special
        // next to a plain berry reaches the final return false and is left to normal matching.
        int LevelDrag, LevelDrop;
        try
        {
            LevelDrag = this.get_level_berry(itemDrag.transform.GetChild(0).gameObject);
            LevelDrop = this.get_level_berry(itemDrop.transform.GetChild(0).gameObject);
        }
        catch
        {
            return false;
        }

        if (LevelDrag == 0 && LevelDrop == 0)
        {
            return false;
        }
        int ID_Drag = itemDrag.GetComponent<Slot_Script>().getID;
        int xPos_Drag = itemDrag.GetComponent<Slot_Script>().getX;
        int yPos_Drag = itemDrag.GetComponent<Slot_Script>().getY;

        int ID_Drop = itemDrop.GetComponent<Slot_Script>().getID;
        int xPos_Drop = itemDrop.GetComponent<Slot_Script>().getX;
        int yPos_Drop = itemDrop.GetComponent<Slot_Script>().getY;

        // Absolute distance between the swapped cells: a vertical swap gives (1,0) and a
        // horizontal swap gives (0,1), which selects the line a level-1 special clears.
        int xDirect = Math.Abs(xPos_Drag - xPos_Drop);
        int yDirect = Math.Abs(yPos_Drag - yPos_Drop);

        if (LevelDrag >= 3 && LevelDrop >= 3)
        {
            for (int row = 0; row < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; row++)
            {
                for (int col = 0; col < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; col++)
                {
                    // Same cell-key formula as the rest of the class, so ContainsKey checks on
                    // tblBerryRemove agree across methods.
                    int key = row * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + col;
                    this.add_Berry_Remove_To_List(key, row, col);
                }
            }
            return true;
        }
        if (LevelDrag >= 3)
        {
            int _key_ = xPos_Drag * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + yPos_Drag;
            this.add_Berry_Remove_To_List(_key_, xPos_Drag, yPos_Drag);
            Up_Level_Berry_With_ID(ID_Drop, 2);
            Remove_Berry_With_ID(ID_Drop, xDirect, yDirect);

            return true;
        }
        if (LevelDrop >= 3)
        {
            int _key_ = xPos_Drop * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + yPos_Drop;
            this.add_Berry_Remove_To_List(_key_, xPos_Drop, yPos_Drop);
            Up_Level_Berry_With_ID(ID_Drag, 2);
            Remove_Berry_With_ID(ID_Drag, xDirect, yDirect);
            return true;
        }
        if (LevelDrag >= 1 && LevelDrop >= 1)
        {

            // Level 1 receives the distances swapped. A horizontal swap (xDirect 0, yDirect 1)
            // reaches Remove_Berry_Special as xDirect 1, yDirect 0, so Math.Abs(yDirect) == 1
            // fails and the column is cleared; a vertical swap clears the row.
            if (LevelDrag == 1)
            {
                Remove_Berry_Special(ID_Drag, LevelDrag, xPos_Drag, yPos_Drag, yDirect, xDirect);
            }
            if (LevelDrop == 1)
            {
                Remove_Berry_Special(ID_Drop, LevelDrop, xPos_Drop, yPos_Drop, yDirect, xDirect);
            }

            // Level 2 clears a 3x3 block; its direction values are only forwarded to specials it
            // sets off.
            if (LevelDrag == 2)
            {
                Remove_Berry_Special(ID_Drag, LevelDrag, xPos_Drag, yPos_Drag, xDirect, yDirect);
            }

            if (LevelDrop == 2)
            {
                Remove_Berry_Special(ID_Drop, LevelDrop, xPos_Drop, yPos_Drop, xDirect, yDirect);
            }

            return true;
        }

        return false;
    }
    protected void Up_Level_Berry_With_ID(int ID, int _level)
    {
        // Scans the whole board. Every berry with this ID in an unlocked slot, or in any slot when
        // the level's Special_Check is set, is raised by _level between the While and End upgrade
        // hooks. In the level-3 combo this runs before Remove_Berry_With_ID queues the same cells.
        for (int row = 0; row < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; row++)
        {
            for (int col = 0; col < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; col++)
            {
                if (Params.MATRIX_BERRY[row, col].getID == ID)
                {
                    if (!Params.MATRIX_BERRY[row, col].IsLock || MySetting.CURRENT_LEVEL.Chapter_of_Level.Special_Check)
                    {
                        Action_While_Up_Berry();

                        GameObject child = Params.MATRIX_BERRY[row, col].transform.GetChild(0).gameObject;
                        child.GetComponent<Berry_Script>().Level_Up(_level);

                        Action_End_Up_Berry(child);
                    }
                }
            }
        }
    }

    protected void Remove_Berry_With_ID(int drop_ID, int xDirect, int yDirect)
    {
        // Queues every cell holding drop_ID under the same lock rule, skipping cells already
        // queued. Specials among them are not fired here.
        for (int row = 0; row < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; row++)
        {
            for (int col = 0; col < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; col++)
            {
                if (Params.MATRIX_BERRY[row, col].getID == drop_ID)
                {
                    if (!Params.MATRIX_BERRY[row, col].IsLock || MySetting.CURRENT_LEVEL.Chapter_of_Level.Special_Check)
                    {
                        int key = row * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + col;
                        if (this.tblBerryRemove.ContainsKey(key)) { continue; }
                        this.add_Berry_Remove_To_List(key, row, col);
                    }
                }
            }
        }
    }
    protected void Remove_Berry_Special(int berry_ID, int berry_level, int x, int y, int xDirect, int yDirect)
    {
        // Each cell fires its special at most once per round, and this guard also ends recursion
        // when specials set each other off. Level 1 records a leaf sweep and clears a full row or
        // column; level 2 clears a 3x3 block. Other specials met on the way fire recursively, and
        // a berry of any other level is only marked in tblBerrySpecial.
        int key = x * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + y;
        if (this.tblBerrySpecial.ContainsKey(key)) { return; }
        this.tblBerrySpecial.Add(key, true);

        if (berry_level == 1)
        {
            Hashtable tblData = new Hashtable();
            // The counter and the job table grow together and are cleared together, so indexes
            // 0..Num_Anim_Leaf-1 are valid keys when the sweeps are replayed.
            Num_Anim_Leaf++;

            // The sprite's world position is captured now, before the berry leaves for the basket,
            // so the leaf sweep starts where the special was.
            tblData.Add("POS", Params.MATRIX_BERRY[x, y].gameObject.transform.GetChild(0).transform.position);
            tblData.Add("X", x);
            tblData.Add("Y", y);
            tblData.Add("Y_DIRECT", yDirect);
            int Index_Arr_Anim = this.tbl_Berry_Level_2_Remove.Count;
            this.tbl_Berry_Level_2_Remove.Add(Index_Arr_Anim, tblData);

            if (Math.Abs(yDirect) == 1)
            {

                // Row sweep across every column of row x.
                for (int col = 0; col < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; col++)
                {
                    if (!Params.MATRIX_BERRY[x, col].IsLock || MySetting.CURRENT_LEVEL.Chapter_of_Level.Special_Check)
                    {

                        int key_drop = x * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + col;

                        if (!this.tblBerryRemove.ContainsKey(key_drop))
                        {
                            this.add_Berry_Remove_To_List(key_drop, x, col);
                        }

                        // Other BerryItem specials in the row fire in turn. A chained level-1
                        // berry gets yDirect 0, so it clears its column across this row; higher
                        // levels keep the current directions.
                        if (col != y && Params.MATRIX_BERRY[x, col].transform.childCount > 0)
                        {
                            GameObject drop = Params.MATRIX_BERRY[x, col].transform.GetChild(0).gameObject;
                            if (drop.tag != null && drop.tag == "BerryItem")
                            {
                                int Level_Drop = drop.GetComponent<Berry_Script>().Level;
                                if (Level_Drop > 1 && !this.tblBerrySpecial.ContainsKey(key_drop))
                                {
                                    this.Remove_Berry_Special(Params.MATRIX_BERRY[x, col].getID, Level_Drop, x, col, xDirect, yDirect);
                                }
                                else if (Level_Drop == 1 && !this.tblBerrySpecial.ContainsKey(key_drop))
                                {
                                    this.Remove_Berry_Special(Params.MATRIX_BERRY[x, col].getID, Level_Drop, x, col, xDirect, 0);
                                }
                            }
                        }
                    }
                }
            }
            else
            {

                // Column sweep down every row of column y.
                for (int row = 0; row < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; row++)
                {

                    if (!Params.MATRIX_BERRY[row, y].IsLock || MySetting.CURRENT_LEVEL.Chapter_of_Level.Special_Check)
                    {
                        int key_drop = row * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + y;

                        if (!this.tblBerryRemove.ContainsKey(key_drop))
                        {
                            this.add_Berry_Remove_To_List(key_drop, row, y);
                        }

                        // A chained level-1 berry found in the column gets yDirect 1, so it clears
                        // its row across this column.
                        if (row != x && Params.MATRIX_BERRY[row, y].transform.childCount > 0)
                        {
                            GameObject drop = Params.MATRIX_BERRY[row, y].transform.GetChild(0).gameObject;
                            if (drop.tag != null && drop.tag == "BerryItem")
                            {
                                int Level_Drop = drop.GetComponent<Berry_Script>().Level;
                                if (Level_Drop > 1 && !this.tblBerrySpecial.ContainsKey(key_drop))
                                {
                                    this.Remove_Berry_Special(Params.MATRIX_BERRY[row, y].getID, Level_Drop, row, y, xDirect, yDirect);
                                }
                                else if (Level_Drop == 1 && !this.tblBerrySpecial.ContainsKey(key_drop))
                                {
                                    this.Remove_Berry_Special(Params.MATRIX_BERRY[row, y].getID, Level_Drop, row, y, xDirect, 1);
                                }
                            }
                        }
                    }
                }

            }

        }
        else if (berry_level == 2)
        {
            int _x = x;
            int _y = y;
            // The 3x3 block centred on (x,y); the bounds check clips it at the board edges, so a
            // corner special covers only 2x2 cells.
            for (int row = _x - 1; row <= _x + 1; row++)
            {
                for (int col = _y - 1; col <= _y + 1; col++)
                {
                    if (row >= 0 && row < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height && col >= 0 && col < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width)
                    {
                        if (!Params.MATRIX_BERRY[row, col].IsLock ||
                            MySetting.CURRENT_LEVEL.Chapter_of_Level.Special_Check)
                        {
                            int key_drop = row * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + col;

                            if (!this.tblBerryRemove.ContainsKey(key_drop))
                            {
                                this.add_Berry_Remove_To_List(key_drop, row, col);
                            }

                            // Every special of level above 0 inside the block, other than the
                            // centre, fires with the same directions.
                            if ((row != _x || col != _y) && Params.MATRIX_BERRY[row, col].transform.childCount > 0)
                            {

                                GameObject drop = Params.MATRIX_BERRY[row, col].transform.GetChild(0).gameObject;
                                if (drop.tag != null && drop.tag == "BerryItem")
                                {
                                    int Level_Drop = drop.GetComponent<Berry_Script>().Level;
                                    if (Level_Drop > 0 && !this.tblBerrySpecial.ContainsKey(key_drop))
                                    {
                                        this.Remove_Berry_Special(Params.MATRIX_BERRY[row, col].getID, Level_Drop, row, col, xDirect, yDirect);
                                    }
                                }

                            }
                        }
                    }
                }
            }
        }
    }

    protected IEnumerator Reset_Drag_Drop_And_Unlock_Move(float delay, bool Unlock)
    {
        // With Unlock, waits delay and then clears the drag state and releases _LOCK_MOVE. Without
        // it, the state is cleared immediately, delay is not applied and _LOCK_MOVE stays as it
        // is.
        if (Unlock)
        {
            yield return new WaitForSeconds(delay);
            Slot_Script.BERRY_DRAG = null;
            Slot_Script.BERRY_DROP = null;
            _LOCK_MOVE = false;
        }
        else
        {
            Slot_Script.BERRY_DRAG = null;
            Slot_Script.BERRY_DROP = null;
        }
    }
    protected bool CheckWinAtPoint(int xItem, int yItem)
    {
        // An empty cell, or a locked one when the level has no Special_Check, cannot anchor a
        // match; the hook can also veto it.
        if (Params.MATRIX_BERRY[xItem, yItem].transform.childCount <= 0 || (Params.MATRIX_BERRY[xItem, yItem].IsLock && !MySetting.CURRENT_LEVEL.Chapter_of_Level.Special_Check))
        {
            return false;
        }

        if (!this.Action_Begin_Check_Win_At_point(Params.MATRIX_BERRY[xItem, yItem].gameObject))
        {
            return false;
        }

        int ID = Params.MATRIX_BERRY[xItem, yItem].getID;
        int total = 0;
        int totalVertical = 0;
        int totalLeft = 0;
        int totalRight = 0;
        int totalUP = 0;
        int totalDown = 0;

        // x is the row index (bounded by Height). This first pair therefore walks the column, and
        // the second pair below, which steps y, walks the row, whatever the variable names say.
        // Counts exclude the centre cell.
        this.countItemForDirect(ID, xItem - 1, yItem, -1, 0, ref totalLeft);
        this.countItemForDirect(ID, xItem + 1, yItem, 1, 0, ref totalRight);

        total = totalRight + totalLeft;

        this.countItemForDirect(ID, xItem, yItem - 1, 0, -1, ref totalUP);
        this.countItemForDirect(ID, xItem, yItem + 1, 0, 1, ref totalDown);

        totalVertical = totalUP + totalDown;

        // The branches run from strongest to weakest. Four neighbours in one line, a run of 5,
        // gives upgrade 3; two or more on both axes, an L or T, gives 2; three neighbours, a run
        // of 4, gives 1; two neighbours, a plain run of 3, removes without upgrade. For example,
        // two same-ID berries on each side of the centre in its row give totalVertical 4.
        int level_up = 0;
        int score = 1;
        if (totalVertical >= 4)
        {
            // One call starts at the centre and the other one step beyond it, so the centre is
            // queued once. Specials met along either run fire as well.
            this.Remove_Berry_For_Direct(ID, xItem, yItem, 0, -1, true);
            this.Remove_Berry_For_Direct(ID, xItem, yItem + 1, 0, 1, true);

            level_up = 3;
            score = 20;
        }
        else if (total >= 4)
        {
            this.Remove_Berry_For_Direct(ID, xItem, yItem, -1, 0, true);
            this.Remove_Berry_For_Direct(ID, xItem + 1, yItem, 1, 0, true);

            level_up = 3;
            score = 20;
        }
        else if (totalVertical >= 2 && total >= 2)
        {
            // L or T shape: the first pair covers the centre and the column run; the second pair
            // starts one step off the centre on each side of the row because the centre is already
            // queued.
            this.Remove_Berry_For_Direct(ID, xItem, yItem, -1, 0, true);
            this.Remove_Berry_For_Direct(ID, xItem + 1, yItem, 1, 0, true);

            this.Remove_Berry_For_Direct(ID, xItem, yItem - 1, 0, -1, true);
            this.Remove_Berry_For_Direct(ID, xItem, yItem + 1, 0, 1, true);

            level_up = 2;
            score = 10;


        }
        else if (totalVertical >= 3)
        {
            this.Remove_Berry_For_Direct(ID, xItem, yItem, 0, -1, true);
            this.Remove_Berry_For_Direct(ID, xItem, yItem + 1, 0, 1, true);

            level_up = 1;
            score = 5;
        }
        else if (total >= 3)
        {
            this.Remove_Berry_For_Direct(ID, xItem, yItem, -1, 0, true);
            this.Remove_Berry_For_Direct(ID, xItem + 1, yItem, 1, 0, true);

            level_up = 1;
            score = 5;
        }
        else if (totalVertical >= 2)
        {
            this.Remove_Berry_For_Direct(ID, xItem, yItem, 0, -1, true);
            this.Remove_Berry_For_Direct(ID, xItem, yItem + 1, 0, 1, true);
        }
        else if (total >= 2)
        {
            this.Remove_Berry_For_Direct(ID, xItem, yItem, -1, 0, true);
            this.Remove_Berry_For_Direct(ID, xItem + 1, yItem, 1, 0, true);
        }

        // The upgrade is only recorded here. Begin_Move_Berry_To_Basket spawns the upgraded berry
        // after the removals.
        if (level_up > 0)
        {
            Hashtable tbl = new Hashtable();
            tbl.Add("_X", xItem);
            tbl.Add("_Y", yItem);
            tbl.Add("_ID", ID);
            tbl.Add("_LevelUp", level_up);
            this.arrayBerryUpLevel.Add(tbl);
        }

        // Any run of 3 or more counts as a match, with or without an upgrade.
        if (total >= 2 || totalVertical >= 2)
        {
            this.Action_End_Check_Win_At_Point(Params.MATRIX_BERRY[xItem, yItem].gameObject, true);

            return true;
        }
        else
        {
            this.Action_End_Check_Win_At_Point(Params.MATRIX_BERRY[xItem, yItem].gameObject, false);
            return false;
        }
    }

    protected void countItemForDirect(int i, int x, int y, int xDirect, int yDirect, ref int count)
    {
        // Walks from (x,y) one step at a time while cells stay on the board, pass the lock rule
        // and hold ID i, adding one per cell and stopping at the first mismatch. For example, from
        // the first of A, A, B the count ends at 2. Recursion depth is at most the board's length
        // in that direction.
        if (x >= 0 && y >= 0 && x < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height && y < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width)
        {
            if (!Params.MATRIX_BERRY[x, y].IsLock || MySetting.CURRENT_LEVEL.Chapter_of_Level.Special_Check)
            {
                if (Params.MATRIX_BERRY[x, y] != null)
                {
                    if (Params.MATRIX_BERRY[x, y].getID == i)
                    {
                        count++;
                        countItemForDirect(i, x + xDirect, y + yDirect, xDirect, yDirect, ref count);
                    }
                }
            }
        }
    }

    protected void Remove_Berry_For_Direct(int i, int x, int y, int xDirect, int yDirect, bool isCheck)
    {
        // Queues the run of ID i from (x,y) in one direction and fires any special found on it
        // with this direction: a level-1 special met on a column-stepping (horizontal) walk has
        // |yDirect| 1 and clears its row. An empty slot stops the walk. With isCheck false the
        // first cell is queued whatever its ID, but the recursion always passes true.
        if (x >= 0 && y >= 0 && x < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height && y < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width)
        {
            if (Params.MATRIX_BERRY[x, y].transform.childCount > 0)
            {
                if ((!isCheck) || (isCheck && Params.MATRIX_BERRY[x, y].getID == i && (!Params.MATRIX_BERRY[x, y].IsLock || MySetting.CURRENT_LEVEL.Chapter_of_Level.Special_Check)))
                {
                    int key = x * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + y;
                    if (!this.tblBerryRemove.ContainsKey(key))
                    {
                        this.add_Berry_Remove_To_List(key, x, y);

                    }
                    GameObject child = Params.MATRIX_BERRY[x, y].transform.GetChild(0).gameObject;
                    int Level_Child = this.get_level_berry(child);
                    if (Level_Child > 0)
                    {
                        this.Remove_Berry_Special(i, Level_Child, x, y, xDirect, yDirect);
                    }
                    Remove_Berry_For_Direct(i, x + xDirect, y + yDirect, xDirect, yDirect, true);
                }
            }
        }
    }


    protected virtual IEnumerator Begin_Move_Berry_To_Basket()
    {
        // Leaf sweeps play one after another, because each yield waits for the previous coroutine,
        // and each sweep removes the cells it passes. The while loop then waits in steps of about
        // 0.3 s until all sweeps report completion, followed by a 0.1 s pause, before the
        // remaining queued berries are removed.
        if (Num_Anim_Leaf > 0)
        {
            for (int i = 0; i < Num_Anim_Leaf; i++)
            {
                var tbl = tbl_Berry_Level_2_Remove[i] as Hashtable;

                var pos = (Vector3)tbl["POS"];
                var x = (int)tbl["X"];
                var y = (int)tbl["Y"];
                var ydirec = (int)tbl["Y_DIRECT"];

                yield return StartCoroutine(RunAnimation_Leaf_Fall(pos, x, y, ydirec, 0f));


                // Only the first sweep starts without a delay; later ones wait 0.02 s.
                delay_leaf_fall = 0.02f;

            }
        }
        while (Num_Anim_Leaf_Was_Action < Num_Anim_Leaf)
        {
            yield return new WaitForSeconds(0.29999998f);
        }
        yield return new WaitForSeconds(0.099999994f);


        this.Action_Begin_Move_To_Basket();

        // Cells already taken by a leaf sweep are still in the table. Their slot has no child, so
        // GetChild throws and the empty catch skips them.
        foreach (int key in this.tblBerryRemove.Keys)
        {
            try
            {
                GameObject bRemove = (this.tblBerryRemove[key] as Slot_Script).gameObject.transform.GetChild(0).gameObject;
                if (this.Action_Begin_Remove_Berry(bRemove))
                {
                    this.Remove_Berry(this.tblBerryRemove[key] as Slot_Script);
                }
                else
                {
                    // The hook kept the berry, so one fewer arrival is expected; otherwise
                    // Wait_Insert_Sort_Basket would wait forever.
                    this.numBerryMoveBottom--;
                }
            }
            catch
            {

            }
        }

        foreach (Hashtable tblData in this.arrayBerryUpLevel)
        {

            this.Action_While_Up_Berry();

            int _ID = (int)tblData["_ID"];
            int _X = (int)tblData["_X"];
            int _Y = (int)tblData["_Y"];
            int Level = (int)tblData["_LevelUp"];

            // If the match cell was refilled or still holds a berry, the spawn position moves
            // outward to the nearest empty cell.
            this.Find_Pos_Init_Berry_Special(ref _X, ref _Y);

            Transform parent = Params.MATRIX_BERRY[_X, _Y].gameObject.transform;
            Vector3 pos = parent.position;

            // The prefab is chosen by ID, and Up_Berry then raises the slot's first child to the
            // recorded level, which is the new berry when the slot was empty.
            GameObject berryUp = Instantiate(arrayBerry[getIndex_Berry_From_ID(_ID)], pos, Quaternion.identity, parent) as GameObject;

            this.Up_Berry(_X, _Y, Level);

            Params.MATRIX_BERRY[_X, _Y].IsEmpty = false;

            this.Action_End_Up_Berry(berryUp);
        }
        this.Action_End_Remove_Berry();
        this.arrayBerryUpLevel.Clear();
        // Gravity runs through Invoke rather than inside this coroutine step, after every removal
        // and upgrade is issued.
        this.Invoke("SortAgain", 0f);


    }
    protected void Find_Pos_Init_Berry_Special(ref int _X, ref int _Y)
    {
        // Searches outward one step per pass: up the column, down the column, left along the row,
        // right along the row, taking the first empty cell. For example, if (3,2) and (2,2) are
        // occupied and (4,2) is empty, the first pass sets _X to 4.
        if (!Params.MATRIX_BERRY[_X, _Y].IsEmpty)
        {
            bool isMove = true;
            int min_x = _X - 1;
            int max_x = _X + 1;
            int min_y = _Y - 1;
            int max_y = _Y + 1;
            do
            {

                if (min_x >= 0)
                {
                    if (Params.MATRIX_BERRY[min_x, _Y].IsEmpty)
                    {
                        _X = min_x;
                        break;
                    }
                    else
                    {
                        min_x--;
                    }
                }
                if (max_x < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height)
                {
                    if (Params.MATRIX_BERRY[max_x, _Y].IsEmpty)
                    {
                        _X = max_x;
                        break;
                    }
                    else
                    {
                        max_x++;
                    }
                }
                if (min_y >= 0)
                {
                    if (Params.MATRIX_BERRY[_X, min_y].IsEmpty)
                    {
                        _Y = min_y;
                        break;
                    }
                    else
                    {
                        min_y--;
                    }
                }
                if (max_y < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width)
                {
                    if (Params.MATRIX_BERRY[_X, max_y].IsEmpty)
                    {
                        _Y = max_y;
                        break;
                    }
                    else
                    {
                        max_y++;
                    }
                }
                // With no empty slot left on any side, the special stays on its own cell.
                isMove = min_x >= 0 || max_x < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height || min_y >= 0 || max_y < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width;
            } while (isMove);
        }
    }
    protected void Up_Berry(int xItem, int yItem, int _up)
    {
        // Raises the level of the berry currently first under the slot.
        int total_child = Params.MATRIX_BERRY[xItem, yItem].gameObject.transform.childCount;
        GameObject child = Params.MATRIX_BERRY[xItem, yItem].gameObject.transform.GetChild(0).gameObject;
        child.GetComponent<Berry_Script>().Level_Up(_up);
    }

    protected void Remove_Berry(Slot_Script slot_Script)
    {
        // Acts only if the slot still holds a berry: splash effect, flight to the basket, then the
        // hook, whose default marks the slot empty for gravity and refill.
        if (slot_Script.transform.childCount > 0)
        {
            GameObject obj = slot_Script.transform.GetChild(0).gameObject;
            StartCoroutine(RunAnimationWater(obj.transform.position));
            this.MoveBerryToBottom(obj, slot_Script.getX, slot_Script.getY);
            this.Action_Remove_Berry(slot_Script);
        }
    }

    protected void MoveBerryToBottom(GameObject berry, int x, int y)
    {
        // Higher rows fly longer: with Height 8, row 5 gets 0.1 + 3 * 0.12 = 0.46 s and row 0 gets
        // 1.06 s.
        float time = 0.1f;
        time += (MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - x) * 0.12f;
        Transform slot_basket = gridBasket.getTranformBastket(y);

        // Reparented to the panel and given its own Canvas with override sorting 7 so it draws
        // above the board while flying; Sort_Berry_In_Basket later removes that Canvas.
        berry.transform.SetParent(this.MainPanel);

        berry.AddComponent<Canvas>();
        berry.GetComponent<Canvas>().overrideSorting = true;
        berry.GetComponent<Canvas>().sortingOrder = 7;

        Vector3 posMove = slot_basket.position;
        posMove.y += 0.05f;

        Hashtable tbl = new Hashtable();
        tbl.Add("parent", slot_basket);
        tbl.Add("y", y);
        tbl.Add("berry", berry);


        iTween.RotateTo(berry, iTween.Hash("z", -180f, "time", time));
        // On arrival iTween calls OnComplete_Move_Bottom on this object with the basket slot for
        // column y and the berry.
        iTween.MoveTo(berry, iTween.Hash("position", posMove, "time", time, "easetype", iTween.EaseType.linear, "oncomplete", "OnComplete_Move_Bottom", "oncompletetarget", this.gameObject, "oncompleteparams", tbl));
    }
    private IEnumerator OnComplete_Move_Bottom(Hashtable tblData)
    {
        // If the column has a basket, its capacity drops by one (never below zero); when it
        // reaches zero the grid is told one basket is done, and the basket falls off-screen with
        // the berry and is destroyed after 1 s. Without a basket the berry bounces, falls away and
        // is destroyed. The arrival is counted only at the end, after these waits.
        Transform slot_basket = tblData["parent"] as Transform;
        GameObject berry = tblData["berry"] as GameObject;
        int _y = (int)tblData["y"];

        if (slot_basket.childCount > 0)
        {
            SoundManager.INSTANCE.Play_Berry_Move_Basket();

            GameObject basket = slot_basket.GetChild(0).gameObject;

            if (basket.GetComponent<Basket_Script>().Capacity >= 1)
            {
                basket.GetComponent<Basket_Script>().Decrease_Capacity(1); ;

                if (basket.GetComponent<Basket_Script>().Capacity == 0)
                {
                    this.gridBasket.descrease_CurrentBasket(1);
                }
            }

            if (basket.GetComponent<Basket_Script>().Capacity > 0)
            {
                berry.transform.SetParent(basket.transform);
                iTween.ShakePosition(basket, iTween.Hash("x", 0.1f, "time", 0.05f, "looptype", iTween.LoopType.none));
            }
            else
            {
                berry.transform.SetParent(basket.transform);
                iTween.MoveTo(basket, iTween.Hash("y", -7f, "time", 1f, "easetype", iTween.EaseType.linear));
                basket.transform.SetParent(this.MainPanel);
                yield return new WaitForSeconds(1);
                Destroy(basket);
            }
        }
        else
        {
            SoundManager.INSTANCE.Play_Berry_Move_Out();
            iTween.PunchPosition(berry, iTween.Hash("y", 0.5f, "time", 0.2f, "looptype", iTween.LoopType.none));
            yield return new WaitForSeconds(0.15f);
            iTween.MoveTo(berry, iTween.Hash("y", -7f, "time", 1f, "easetype", iTween.EaseType.linear));
            yield return new WaitForSeconds(1f);
            Destroy(berry);
        }


        // Every arrival, whether into a basket or off-screen, counts toward numBerryMoveBottom.
        numBerryMovedBottom++;



        yield return new WaitForSeconds(0.0f);

    }

    protected void SortAgain()
    {

        // Gravity pass. Rows are scanned from the second-last up, so lower berries settle first,
        // and each berry moves to the slot chosen by Find_Possition_Move. IsEmpty on the target
        // and the source is updated at once so later berries in the same column see the new
        // layout; reparenting waits for the tween. Berries in locked slots stay unless
        // Special_fall is set.
        this.Action_Begin_Sort_Again();

        for (int row = MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - 2; row >= 0; row--)
        {
            for (int col = 0; col < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; col++)
            {
                if (Params.MATRIX_BERRY[row, col].transform.childCount > 0)
                {
                    if (Params.MATRIX_BERRY[row, col].IsLock && !MySetting.CURRENT_LEVEL.Chapter_of_Level.Special_fall)
                    {
                        continue;
                    }
                    GameObject berry = Params.MATRIX_BERRY[row, col].transform.GetChild(0).gameObject;
                    if (berry != null)
                    {
                        Transform pos = this.Find_Possition_Move(row, col);

                        if (pos != null)
                        {
                            if (Params.MATRIX_BERRY[row, col].IsLock)
                            {
                                this.Action_Special_Sort(berry);
                            }
                            berry.transform.SetParent(this.MainPanel);

                            Vector3 posMove = pos.position;

                            pos.gameObject.GetComponent<Slot_Script>().IsEmpty = false;

                            Params.MATRIX_BERRY[row, col].IsEmpty = true;

                            Hashtable tblData = new Hashtable();
                            tblData.Add("Berry", berry);
                            tblData.Add("Parent", pos);

                            iTween.MoveTo(berry, iTween.Hash("position", posMove, "time", 0.4f, "easetype", iTween.EaseType.linear, "oncomplete", "onCompleteMove_Sort", "oncompletetarget", this.gameObject, "oncompleteparams", tblData));


                            if (Params.MATRIX_BERRY[row, col].IsLock)
                            {
                                this.Action_Special_End_Sort(berry, pos, Params.MATRIX_BERRY[row, col].transform);
                            }
                        }
                    }
                }
            }
        }
        // The refill count runs after 0.003 s, before the 0.4 s fall tweens finish, because it
        // depends only on the IsEmpty flags already updated.
        this.Invoke("CheckAddBerry", 0.003f);
    }
    protected virtual void Action_Begin_Sort_Again()
    {
        // Default hook: marks unlocked slots with no child as empty so the flags match the
        // hierarchy before gravity runs.
        for (int row = 0; row < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; row++)
        {
            for (int col = 0; col < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; col++)
            {
                if (!Params.MATRIX_BERRY[row, col].IsLock && Params.MATRIX_BERRY[row, col].transform.childCount == 0)
                {
                    Params.MATRIX_BERRY[row, col].IsEmpty = true;
                }
            }
        }
    }
    protected Transform Find_Possition_Move(int x, int y)
    {
        // Walks down from (x,y), remembering each empty slot below and stopping at the first
        // occupied unlocked slot; locked slots never stop the walk. For example, with rows 3 and 4
        // empty and row 5 occupied below row 2, it returns row 4. It returns null when the slot
        // right below is occupied and unlocked.
        Transform pos = null;
        bool isMove = true;
        while (isMove)
        {
            if (x >= 0 && y >= 0 && x < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - 1 && y < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width)
            {
                if (Params.MATRIX_BERRY[x + 1, y].IsEmpty)
                {
                    pos = Params.MATRIX_BERRY[x + 1, y].transform;
                }
                else
                {
                    isMove = false;
                }
                if (Params.MATRIX_BERRY[x + 1, y].IsLock)
                {
                    isMove = true;
                }
                x++;
            }
            else
            {
                isMove = false;
            }
        }
        return pos;
    }

    public void onCompleteMove_Sort(Hashtable tblData)
    {
        // The berry is moved under its new slot only after the fall tween ends.
        GameObject berry = tblData["Berry"] as GameObject;
        Transform pos = tblData["Parent"] as Transform;
        berry.transform.SetParent(pos);
    }

    protected void CheckAddBerry()
    {
        // Counts empty slots per column. With none, the cascade check starts at once; otherwise
        // CompleteMove_Add starts it after the last refill tween.
        this.numBerryAdd = 0;
        Hashtable tblTemp = new Hashtable();
        for (int y = 0; y < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; y++)
        {
            int totalAdd = 0;
            for (int x = 0; x < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; x++)
            {
                if (Params.MATRIX_BERRY[x, y].IsEmpty)
                {
                    totalAdd++;
                }
            }
            if (totalAdd > 0)
            {
                tblTemp.Add(y, totalAdd);
                this.numBerryAdd += totalAdd;
            }
        }

        if (tblTemp.Count > 0)
        {
            this.AddBerryForColumns(tblTemp);
        }
        else
        {
            StartCoroutine(this.CheckWinAgain());
        }
    }

    protected void AddBerryForColumns(Hashtable tblTemp)
    {
        // Resets the completion count and runs one refill coroutine per column in parallel; the
        // parse turns each boxed count back into an int.
        this.numBerrryWasAdd = 0;
        foreach (int key in tblTemp.Keys)
        {
            int num_Berry = int.Parse(tblTemp[key].ToString());
            StartCoroutine(this.AddBerryOfColumn(num_Berry, key, 0.01f));
        }
    }

    private IEnumerator AddBerryOfColumn(int num_Add, int column, float delay)
    {
        // Each new berry starts at the hidden slot above the column and fills the lowest empty
        // slot. IsEmpty is set at once so the next search finds the slot above, berries start 0.15
        // s apart, and each tween lasts 0.05 s longer than the one before.
        Berry_Init init = new Berry_Init(this.arrayBerry, Params.MATRIX_BERRY);
        yield return new WaitForSeconds(delay);
        float timeMove = 0.4f;
        float count = 2;

        for (int i = num_Add - 1; i >= 0; i--)
        {
            Transform posInit = this.Slot_Hiden[column].transform;
            Vector3 vInit = posInit.position;

            Transform parent = this.Find_Possition_Add(i, column);


            GameObject berry = init.InitBerry(i, column, vInit, posInit, false);
            if (berry.gameObject != null)
            {
                Vector3 posMove = parent.position;

                iTween.MoveTo(berry, iTween.Hash("position", posMove, "time", timeMove,
                    "easetype", iTween.EaseType.linear, "oncomplete", "CompleteMove_Add", "oncompletetarget", this.gameObject));

                berry.transform.SetParent(parent);
                parent.gameObject.GetComponent<Slot_Script>().IsEmpty = false;

                timeMove += 0.05f;
                count += 2;
                this.Action_End_Add_Berry(berry);
            }
            yield return new WaitForSeconds(0.15f);
        }
    }

    protected Transform Find_Possition_Add(int x, int y)
    {
        // Scans the column bottom-up and returns the lowest empty slot, or null if the column is
        // full.
        Transform pos = null;

        for (int i = MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - 1; i >= 0; i--)
        {
            if (Params.MATRIX_BERRY[i, y].IsEmpty)
            {
                return Params.MATRIX_BERRY[i, y].transform;
            }
        }
        return pos;
    }


    public void CompleteMove_Add()
    {
        // Counts finished refill tweens; reaching numBerryAdd starts the next cascade check.
        SoundManager.INSTANCE.Play_Berry_Move();
        this.numBerrryWasAdd++;

        if (this.numBerrryWasAdd >= this.numBerryAdd)
        {
            StartCoroutine(this.CheckWinAgain());
        }
    }

    protected IEnumerator CheckWinAgain()
    {
        yield return new WaitForSeconds(0.0f);

        // One cascade step. Per-round tables are cleared, but numBerryMoveBottom is not, so the
        // arrival totals span the whole turn. Every cell is scored, only the best one is resolved,
        // and the loop continues through Begin_Move_Berry_To_Basket; with nothing scoring,
        // Action_End_Check_Again ends the cascade.
        this.Action_Begin_Check_Again();

        // The Berry_Init static flag is switched on after the first check pass and stays on.
        if (!Berry_Init.isCheck_Berry_While_Init)
        {
            Berry_Init.isCheck_Berry_While_Init = true;
        }

        this.tblBerryRemove.Clear();
        this.tblBerrySpecial.Clear();
        this.tbl_Berry_Level_2_Remove.Clear();

        Num_Anim_Leaf = 0;
        Num_Anim_Leaf_Was_Action = 0;

        this.arrayBerryUpLevel = new ArrayList();

        bool Flag = false;
        int col = 0;
        int row = 0;
        int score = 0;

        int posX = -1;
        int posY = -1;

        for (row = 0; row < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; row++)
        {
            for (col = 0; col < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; col++)
            {
                if (!Params.MATRIX_BERRY[row, col].IsLock || MySetting.CURRENT_LEVEL.Chapter_of_Level.Special_Check)
                {
                    int ID = Params.MATRIX_BERRY[row, col].getID;
                    // DirectMove.NONE applies no move correction, so each cell is scored as the
                    // board stands. The strict > keeps the first cell in row-major order on ties.
                    int tempScore = this.Count_Score_At_Point(row, col, ID, DirectMove.NONE);
                    if (tempScore > score)
                    {
                        score = tempScore;
                        posX = row;
                        posY = col;
                        Flag = true;
                    }
                }
            }

        }
        if (Flag)
        {
            this.CheckWinAtPoint(posX, posY);

            StartCoroutine(this.Begin_Move_Berry_To_Basket());
        }
        else
        {
            this.Action_End_Check_Again();
        }



    }

    protected IEnumerator Wait_Insert_Sort_Basket()
    {
        // Polls every 0.02 s until every queued berry has landed. A finished level loads
        // Scene_Finish. Otherwise the drag state is cleared without unlocking, arrivals are reset
        // and hints are rebuilt; after a short wait the flight Canvases are stripped, the grid
        // re-sorts its baskets and the hint timer restarts.
        while (this.numBerryMovedBottom < numBerryMoveBottom)
        {
            yield return new WaitForSeconds(0.02f);
        }

        bool result = this.Check_Finish_Level();

        if (result)
        {
            Params.FINISH_STATUS = true;
            SoundManager.INSTANCE.Play_Win_Level();
            SceneManager.LoadScene("Scene_Finish");

        }
        else
        {
            StartCoroutine(this.Reset_Drag_Drop_And_Unlock_Move(0.04f, false));

            this.numBerryMovedBottom = 0;

            this.checkCanPlayCountinue();

            yield return new WaitForSeconds(0.0002f);

            this.Sort_Berry_In_List_Basket();

            this.gridBasket.Insert_And_Sort();

            this.time_count_Suggest = 0;
        }
    }

    private void Sort_Berry_In_List_Basket()
    {
        // Visits every basket slot that currently holds a basket.
        foreach (GameObject slot_basket in this.gridBasket.lstBasket)
        {
            if (slot_basket.transform.childCount > 0)
            {
                this.Sort_Berry_In_Basket(slot_basket.transform);
            }
        }
    }

    protected void Sort_Berry_In_Basket(Transform slot_basket)
    {
        // Removes the Canvas added for the flight from BerryItem children of the basket; the bound
        // childCount - 1 leaves the last child untouched.
        if (slot_basket.childCount > 0)
        {
            GameObject basket = slot_basket.GetChild(0).gameObject;

            for (int i = 0; i < basket.transform.childCount - 1; i++)
            {
                GameObject _berry = basket.transform.GetChild(i).gameObject;
                if (_berry.tag != null && _berry.tag == "BerryItem")
                {
                    try
                    {
                        Destroy(_berry.GetComponent<Canvas>());
                    }
                    catch
                    {
                    }
                }
            }
        }
    }

    protected void checkCanPlayCountinue()
    {
        // Appends every unlocked cell whose berry has a scoring move to tbl_Suggest, using Count
        // as key to keep keys contiguous. The method adds to existing entries; the table is only
        // emptied when a move scores. With no candidate at all, the grid receives Action_GameOver
        // through SendMessage.
        bool isPlayable = false;
        for (int row = 0; row < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; row++)
        {
            for (int col = 0; col < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; col++)
            {
                if (!Params.MATRIX_BERRY[row, col].IsLock && this.Find_Direct_Move(row, col) != DirectMove.NONE)
                {
                    Hashtable pos = new Hashtable();
                    pos["X"] = row;
                    pos["Y"] = col;
                    this.tbl_Suggest.Add(this.tbl_Suggest.Count, pos);
                    isPlayable = true;
                }
            }
        }
        if (!isPlayable)
        {
            gridBasket.SendMessage("Action_GameOver", "You Can't Move \nGAME OVER ");
        }
    }

    protected DirectMove Find_Direct_Move(int xPos, int yPos)
    {
        // Scores each neighbour as if this berry's ID stood there. Locked or empty cells cannot
        // move, a level-3 berry always can (ALL), and a neighbour off the board throws and is left
        // at 0.
        if (Params.MATRIX_BERRY[xPos, yPos].IsLock)
        {
            return DirectMove.NONE;
        }
        if (Params.MATRIX_BERRY[xPos, yPos].gameObject.transform.childCount == 0)
        {
            return DirectMove.NONE;
        }
        int score = 0;

        int i = Params.MATRIX_BERRY[xPos, yPos].getID;
        int level = get_level_berry(Params.MATRIX_BERRY[xPos, yPos].gameObject.transform.GetChild(0).gameObject);


        if (level == 3)
        {
            score = 1;
            return DirectMove.ALL;
        }

        int left = 0;
        try
        {
            if (!Params.MATRIX_BERRY[xPos, yPos - 1].IsLock)
            {
                left = this.Count_Score_At_Point(xPos, yPos - 1, i, DirectMove.LEFT);
            }
        }
        catch
        {
        }


        int right = 0;
        try
        {
            if (!Params.MATRIX_BERRY[xPos, yPos + 1].IsLock)
            {
                right = this.Count_Score_At_Point(xPos, yPos + 1, i, DirectMove.RIGHT);
            }
        }
        catch
        {
        }


        int up = 0;
        try
        {
            if (!Params.MATRIX_BERRY[xPos - 1, yPos].IsLock)
            {
                up = this.Count_Score_At_Point(xPos - 1, yPos, i, DirectMove.UP);
            }
        }
        catch
        {
        }
        int down = 0;
        try
        {
            if (!Params.MATRIX_BERRY[xPos + 1, yPos].IsLock)
            {
                down = this.Count_Score_At_Point(xPos + 1, yPos, i, DirectMove.DOWN);
            }
        }
        catch
        {
        }


        if (left == 0 && right == 0 && up == 0 && down == 0)
        {
            score = 0;
            return DirectMove.NONE;
        }

        // At least one direction scored, so FindMax picks the best.
        return this.FindMax(left, right, up, down, ref score);
    }

    protected DirectMove FindMax(int left, int right, int up, int down, ref int score)
    {

        // Comparisons are strict, so ties favour DOWN, then UP, then RIGHT, with LEFT only when
        // strictly highest. For example, (left 2, right 2, up 0, down 0) returns RIGHT and four
        // equal scores return DOWN.
        score = 0;

        if (left > right)
        {
            if (left > up)
            {
                if (left > down)
                {
                    score = left;
                    return DirectMove.LEFT;
                }
                else
                {
                    score = down;
                    return DirectMove.DOWN;
                }
            }
            else if (up > down)
            {
                score = up;
                return DirectMove.UP;
            }
            else
            {
                score = down;
                return DirectMove.DOWN;
            }
        }
        else if (right > up)
        {
            if (right > down)
            {
                score = right;
                return DirectMove.RIGHT;
            }
            else
            {
                score = down;
                return DirectMove.DOWN;
            }
        }
        else if (up > down)
        {
            score = up;
            return DirectMove.UP;
        }
        else
        {
            score = down;
            return DirectMove.DOWN;
        }
    }

    protected int Count_Score_At_Point(int xMove, int yMove, int _ID, DirectMove move_Driect)
    {

        int score = 1;
        // ID -10 never scores, the same ID add_Berry_Remove_To_List refuses to queue.
        if (_ID == -10)
        {
            return 0;
        }

        int totalVertical = 0;
        int totalHorizontal = 0;

        int totalLeft = 0;
        int totalRight = 0;
        int totalUP = 0;
        int totalDown = 0;

        this.countItemForDirect(_ID, xMove - 1, yMove, -1, 0, ref totalLeft);
        this.countItemForDirect(_ID, xMove + 1, yMove, 1, 0, ref totalRight);

        totalHorizontal = totalRight + totalLeft;

        this.countItemForDirect(_ID, xMove, yMove - 1, 0, -1, ref totalUP);
        this.countItemForDirect(_ID, xMove, yMove + 1, 0, 1, ref totalDown);

        totalVertical = totalUP + totalDown;

        // The cell the berry comes from holds the same ID and sits next to the target, so it was
        // counted. For LEFT or RIGHT it lies in the same row, which the y-stepping pair counts
        // into totalVertical; for UP or DOWN it lies in the same column and is taken off
        // totalHorizontal.
        if (move_Driect == DirectMove.LEFT || move_Driect == DirectMove.RIGHT)
        {

            totalVertical -= 1;
        }
        else if (move_Driect == DirectMove.UP || move_Driect == DirectMove.DOWN)
        {

            totalHorizontal -= 1;
        }

        // Thresholds exclude the centre: 4 neighbours in a line score 20, two on both axes score
        // 10, 3 score 5, 2 score 1. For example, a target with two matches on one side in its row,
        // reached by an UP move, scores 1.
        if (totalVertical >= 4 || totalHorizontal >= 4)
        {
            score = 20;
        }
        else if (totalVertical >= 2 && totalHorizontal >= 2)
        {
            score = 10;
        }
        else if (totalVertical >= 3 || totalHorizontal >= 3)
        {
            score = 5;
        }
        else if (totalVertical >= 2 || totalHorizontal >= 2)
        {
            score = 1;
        }
        else
        {
            score = 0;
        }
        return score;
    }
    protected int get_level_berry(GameObject berry)
    {
        // Any object not tagged BerryItem counts as level 0.
        int Level = 0;
        if (berry.tag == "BerryItem")
        {
            Level = berry.GetComponent<Berry_Script>().Level;
        }
        return Level;
    }

    protected void add_Berry_Remove_To_List(int key, int x, int y)
    {
        // Cells with ID -10 are never queued and never added to the expected arrival count.
        if (Params.MATRIX_BERRY[x, y].getID != -10)
        {
            this.tblBerryRemove.Add(key, Params.MATRIX_BERRY[x, y]);
            this.numBerryMoveBottom++;
        }
    }

    protected int getIndex_Berry_From_ID(int id)
    {
        // Returns the last prefab index whose Berry_Script ID matches, or 0 when none does.
        int result = 0;
        for (int i = 0; i < this.arrayBerry.Length; i++)
        {
            if (arrayBerry[i].GetComponent<Berry_Script>().ID == id)
            {
                result = i;
            }
        }
        return result;
    }
    private void Caculator_Pos_For_Child(GameObject obj)
    {
        // Maps the cell's local position and a point 36 units right and up through MainPanel into
        // world space. The stored values are the cell point minus the offset point, so callers
        // take Math.Abs of them.
        GameObject child = obj;

        Vector3 local_pos_child = child.transform.localPosition;
        local_pos_child.x += 36;
        local_pos_child.y += 36;

        Vector3 pos_child = this.MainPanel.transform.TransformPoint(child.transform.localPosition);
        Vector3 pos_center_child = this.MainPanel.transform.TransformPoint(local_pos_child);

        this.Sub_Child_X = pos_child.x - pos_center_child.x;
        this.Sub_Child_Y = pos_child.y - pos_center_child.y;

    }

    private IEnumerator RunAnimationWater(Vector3 position)
    {
        // Five splash copies move toward random points within 0.5 units in x and y over 0.5 s
        // while shrinking over 2 s; each is destroyed when its move completes, before the shrink
        // ends.
        yield return new WaitForSeconds(0f);
        float limit = 0.5f;
        for (int i = 0; i < 5; i++)
        {
            float random_x = UnityEngine.Random.Range(-limit, limit);
            float random_y = UnityEngine.Random.Range(-limit, limit);

            float x = random_x + position.x;
            float y = random_y + position.y;

            GameObject water = Instantiate(this.Water, position, Quaternion.identity) as GameObject;
            iTween.MoveTo(water, iTween.Hash("x", x, "y", y, "time", 0.5f, "easetype", iTween.EaseType.linear, "oncomplete", "OnComplete_Water_Anim", "oncompletetarget", this.gameObject, "oncompleteparams", water));
            iTween.ScaleTo(water, iTween.Hash("x", 0f, "y", 0f, "time", 2f, "loop", iTween.LoopType.none));

        }

    }

    private void OnComplete_Water_Anim(GameObject water)
    {
        Destroy(water);
    }


    protected IEnumerator RunAnimation_Leaf_Fall(Vector3 pos, int x, int y, int yDirect, float delay)
    {
        // Runs 20 steps 0.02 s apart. Each step spawns two leaves that spread from the start in
        // opposite directions, one cell spacing per step, along the row when |yDirect| is 1 and
        // along the column otherwise.
        yield return new WaitForSeconds(this.delay_leaf_fall);

        SoundManager.INSTANCE.Play_Leaf_Fall();

        float timeMove = 0.8f;
        Vector3 pos_2 = pos;

        int x_1 = x;
        int x_2 = x;
        int y_1 = y;
        int y_2 = y;


        for (int i = 0; i < 20; i++)
        {
            GameObject leaf = Instantiate(this.Leaf, pos, Quaternion.identity) as GameObject;
            GameObject leaf_2 = Instantiate(this.Leaf, pos_2, Quaternion.identity) as GameObject;

            StartCoroutine(Leaf_Fall(leaf, leaf_2, yDirect, timeMove));



            if (Math.Abs(yDirect) == 1)
            {
                pos.x += Math.Abs(this.Sub_Child_X);
                pos_2.x -= Math.Abs(this.Sub_Child_X);
            }
            else
            {
                pos.y += Math.Abs(this.Sub_Child_Y);
                pos_2.y -= Math.Abs(this.Sub_Child_Y);
            }

            // On even steps below Height, the two queued cells moving outward from the centre are
            // removed in time with the leaves. For example, with Height 8 the steps 0, 2, 4 and 6
            // reach the centre and three cells each way. Farther cells stay queued for the main
            // removal loop, and once an index is clamped at an edge the repeat hits an empty slot
            // and the catch skips it.
            if (i < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height && i % 2 == 0)
            {
                if (Math.Abs(yDirect) == 1)
                {

                    int key_1 = x * MySetting.CURRENT_LEVEL.Chapter_of_Level.Width + y_1;
                    int key_2 = x * MySetting.CURRENT_LEVEL.Chapter_of_Level.Width + y_2;

                    if (this.tblBerryRemove.ContainsKey(key_1))
                    {
                        try
                        {
                            GameObject bRemove_1 = Params.MATRIX_BERRY[x, y_1].gameObject.transform.GetChild(0).gameObject;

                            if (this.Action_Begin_Remove_Berry(bRemove_1))
                            {
                                this.Remove_Berry(Params.MATRIX_BERRY[x, y_1]);
                            }
                            else
                            {
                                this.numBerryMoveBottom -= 1;
                            }
                        }
                        catch
                        {

                        }
                    }

                    if (y_1 != y_2 && this.tblBerryRemove.ContainsKey(key_2))
                    {
                        try
                        {
                            if (this.Action_Begin_Remove_Berry(Params.MATRIX_BERRY[x, y_2].gameObject.transform.GetChild(0).gameObject))
                            {
                                this.Remove_Berry(Params.MATRIX_BERRY[x, y_2]);
                            }
                            else
                            {
                                this.numBerryMoveBottom -= 1;
                            }
                        }
                        catch
                        {

                        }
                    }

                    if (y_1 > 0)
                    {
                        y_1--;
                    }
                    if (y_2 < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width - 1)
                    {
                        y_2++;
                    }

                }
                else
                {
                    int key_1 = x_1 * MySetting.CURRENT_LEVEL.Chapter_of_Level.Width + y;
                    int key_2 = x_2 * MySetting.CURRENT_LEVEL.Chapter_of_Level.Width + y;
                    if (this.tblBerryRemove.ContainsKey(key_1))
                    {
                        try
                        {
                            GameObject bRemove_1 = Params.MATRIX_BERRY[x_1, y].gameObject.transform.GetChild(0).gameObject;

                            if (this.Action_Begin_Remove_Berry(bRemove_1))
                            {
                                this.Remove_Berry(Params.MATRIX_BERRY[x_1, y]);
                            }
                            else
                            {
                                this.numBerryMoveBottom -= 1;
                            }
                        }
                        catch
                        {

                        }
                    }

                    if (x_2 != x_1 && this.tblBerryRemove.ContainsKey(key_2))
                    {
                        try
                        {
                            if (this.Action_Begin_Remove_Berry(Params.MATRIX_BERRY[x_2, y].gameObject.transform.GetChild(0).gameObject))
                            {
                                this.Remove_Berry(Params.MATRIX_BERRY[x_2, y]);
                            }
                            else
                            {
                                this.numBerryMoveBottom -= 1;
                            }
                        }
                        catch
                        {

                        }
                    }

                    if (x_1 > 0)
                    {
                        x_1--;
                    }
                    if (x_2 < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - 1)
                    {
                        x_2++;
                    }
                }

            }

            yield return new WaitForSeconds(0.02f);


        }
        // Counted only after all 20 steps, which releases the wait in Begin_Move_Berry_To_Basket.
        this.Num_Anim_Leaf_Was_Action++;

    }

    private IEnumerator Leaf_Fall(GameObject leaf, GameObject leaf_2, int yDirect, float timeMove)
    {
        // Both leaves drift to a random point within 0.4 units with ease-out over timeMove, shrink
        // toward 0.1 over 1.5 s, and are destroyed after 0.6 s, before either tween ends.
        float timeScale = 1.5f;

        float pos_x_2 = UnityEngine.Random.Range(-0.4f, 0.4f) + leaf_2.transform.position.x;

        float pos_y_2 = UnityEngine.Random.Range(-0.4f, 0.4f) + leaf_2.transform.position.y;

        float pos_x_1 = UnityEngine.Random.Range(-0.4f, 0.4f) + leaf.transform.position.x;

        float pos_y_1 = UnityEngine.Random.Range(-0.4f, 0.4f) + leaf.transform.position.y;

        if (Math.Abs(yDirect) == 1)
        {
            iTween.MoveTo(leaf, iTween.Hash("x", pos_x_1, "y", pos_y_1, "time", timeMove, "easetype", iTween.EaseType.easeOutQuad));
            iTween.ScaleTo(leaf, iTween.Hash("x", 0.1f, "y", 0.1f, "time", timeScale));


            iTween.MoveTo(leaf_2, iTween.Hash("x", pos_x_2, "y", pos_y_2, "time", timeMove, "easetype", iTween.EaseType.easeOutQuad));
            iTween.ScaleTo(leaf_2, iTween.Hash("x", 0.1f, "y", 0.1f, "time", timeScale));


        }
        else
        {
            iTween.MoveTo(leaf, iTween.Hash("y", pos_y_1, "x", pos_x_1, "time", timeMove, "easetype", iTween.EaseType.easeOutQuad));
            iTween.ScaleTo(leaf, iTween.Hash("x", 0.1f, "y", 0.1f, "time", timeScale));


            iTween.MoveTo(leaf_2, iTween.Hash("y", pos_y_2, "x", pos_x_2, "time", timeMove, "easetype", iTween.EaseType.easeOutQuad));
            iTween.ScaleTo(leaf_2, iTween.Hash("x", 0.1f, "y", 0.1f, "time", timeScale));

        }
        yield return new WaitForSeconds(0.6f);

        Destroy(leaf);
        Destroy(leaf_2);
    }

    public static void ClearLog()
    {

    }
    #region Functions To Handling
    public virtual void Init_Special()
    {

    }
    public virtual void Action_While_Up_Berry()
    {

    }
    public virtual void Action_End_Up_Berry(GameObject berryUp)
    {

    }
    /// <summary>
    /// Returning false vetoes match detection at this cell, and CheckWinAtPoint then returns false.
    /// </summary>
    public virtual bool Action_Begin_Check_Win_At_point(GameObject Slot)
    {
        return true;
    }

    public virtual void Action_End_Check_Win_At_Point(GameObject Slot, bool Remove)
    {

    }
    public virtual void Action_Begin_Move_To_Basket()
    {

    }
    /// <summary>
    /// Returning false keeps the berry on the board, and the caller lowers the expected arrival
    /// count.
    /// </summary>
    public virtual bool Action_Begin_Remove_Berry(GameObject berryRemove)
    {
        return true;
    }
    /// <summary>
    /// Default removal only marks the slot empty; gravity and refill read this flag.
    /// </summary>
    public virtual void Action_Remove_Berry(Slot_Script slot)
    {
        slot.IsEmpty = true;
    }
    public virtual void Action_End_Remove_Berry()
    {

    }
    public virtual void Action_Special_Sort(GameObject special)
    {

    }
    public virtual void Action_Special_End_Sort(GameObject specical, Transform posMove, Transform posOld)
    {

    }
    public virtual void Action_End_Add_Berry(GameObject BerryAdd)
    {

    }
    public virtual void Action_Begin_Check_Again()
    {

    }
    public virtual void Action_End_Check_Again()
    {
        // Default end of a cascade: wait for all flights, then run the finish check and rebuild
        // the hints.
        StartCoroutine(this.Wait_Insert_Sort_Basket());
    }
    public virtual bool Check_Finish_Level()
    {
        // The base board never reports a finished level; subclasses supply the win rule.
        return false;
    }
    #endregion


}
