/*
 * Runs a level where a chain of locked board slots forms a looping belt that apples are fed into
 * and carried along. Init_Special reads the belt's ordered positions and sprite codes, then skins
 * and locks those slots. After each board check, Action_End_Check_Again pushes belt items forward,
 * and Add_Apple waits for the belt to settle and feeds one apple per empty belt slot into its
 * first position. Wait_And_Scroll then rotates the belt by one step, rechecks the win, or hands
 * over to Wait_Insert_Sort_Basket, chosen by the shared isScroll and isSort flags. Each apple fed
 * in counts toward Condition_Win.
 */
using UnityEngine;
using System.Collections;
using StarDropGame;
using System;
public class Chap_6 : Control_Matrix_Script {
    public Sprite Bel_1;
    public Sprite Bel_2;
    public Sprite Bel_3;
    public Sprite Bel_4;
    public Sprite Bel_5;
    public Sprite Bel_6;
    public Sprite Bel_7;
    public Sprite Bel_8;
    public GameObject Apple;
    /// <summary>
    /// isScroll starts true and is cleared when Wait_And_Scroll rotates the belt. It is set again
    /// only on a pass that neither rotated nor saw a sort, so the following pass rotates. isSort
    /// marks that Sort_Bel moved something since it was last cleared.
    /// </summary>
    private bool isScroll;
    private bool isSort;
    /// <summary>
    /// Belt positions keyed by index 0 to Count-1, each a Hashtable holding "X" and "Y" board
    /// coordinates. Index order is the direction items travel, and Scroll_Bel wraps the last index
    /// back to the first.
    /// </summary>
    Hashtable tbl_Position_Special;
    /// <summary>
    /// Sprite codes keyed by the same index as tbl_Position_Special. Its Count, not the position
    /// table's, bounds how far Sort_Bel pushes an item.
    /// </summary>
    Hashtable tbl_Sprite_Bel;

    /// <summary>
    /// iMove_Sort counts belt moves started by Sort_Bel and iMoved_Sort those finished;
    /// Check_Finish_Level resets both to zero.
    /// </summary>
    int iMove_Sort, iMoved_Sort;

    /// <summary>
    /// Number of apples fed onto the belt, compared with Condition_Win to end the level.
    /// </summary>
    int _Count_Finish = 0;

    /// <summary>
    /// Both flags are reset before board setup, so the first settled pass in Wait_And_Scroll
    /// rotates the belt.
    /// </summary>
    public void OnLevelWasLoaded(int level) {
        base.OnLevelWasLoaded(level);
        isScroll = true;
        isSort = false;
        base.InitBoard_Mission();
        Init_Special();
    }

    /// <summary>
    /// Each belt slot gets the sprite chosen by its index and is locked; Action_Remove_Berry relies
    /// on that lock to keep the slot from being marked empty.
    /// </summary>
    public override void Init_Special() {
        tbl_Position_Special = MySetting.CURRENT_LEVEL.Table_Postion_Special();
        tbl_Sprite_Bel = MySetting.CURRENT_LEVEL.Table_Sprite_Bel();

        for (int i = 0; i < tbl_Position_Special.Count; i++) {
            Hashtable tbl = (Hashtable)tbl_Position_Special[i];
            int _X = (int)tbl["X"];
            int _Y = (int)tbl["Y"];

            Change_Background_Slot_Special(_X, _Y, i);
            Params.MATRIX_BERRY[_X, _Y].IsLock = true;
        }

        Test();
    }

    /// <summary>
    /// Objects tagged "Apple" return false, so clearing a match leaves apples on the belt; anything
    /// else is removable.
    /// </summary>
    public override bool Action_Begin_Remove_Berry(GameObject berryRemove) {
        if (berryRemove.tag != null && berryRemove.tag == "Apple") {
            return false;
        }
        return true;
    }

    /// <summary>
    /// A locked belt slot keeps IsEmpty false even after its berry is removed, so the board still
    /// treats it as occupied. Unlocked slots become empty as usual.
    /// </summary>
    public override void Action_Remove_Berry(Slot_Script slot) {
        if (slot.IsLock == true) {
            slot.IsEmpty = false;
        } else {
            slot.IsEmpty = true;
        }
    }

    public override void Action_Begin_Check_Again() {
    }

    /// <summary>
    /// Walking from the second-to-last index back to 0 lets items nearest the end move first and
    /// free room for those behind. Each move then keeps chaining from its completion callback.
    /// Example with 5 belt sprites: indices 3, 2, 1, 0 are tried, and an item at 3 moves into 4 if
    /// 4 has no child.
    /// </summary>
    public override void Action_End_Check_Again() {
        for (int i = tbl_Sprite_Bel.Count - 2; i >= 0; i--) {
            Hashtable tbl = (Hashtable)tbl_Position_Special[i];
            int _X = (int)tbl["X"];
            int _Y = (int)tbl["Y"];

            GameObject slot_N = Params.MATRIX_BERRY[_X, _Y].gameObject;
            if (slot_N.transform.childCount > 0) {
                Sort_Bel(slot_N, i);
            }
        }

        // Feeding starts at once, but Add_Apple polls until the belt slots it scans are filled.
        StartCoroutine(Add_Apple());
    }

    /// <summary>
    /// int.Parse throws if Condition_Win is not a plain integer. Example: Condition_Win "10" with
    /// _Count_Finish 10 ends the level.
    /// </summary>
    public override bool Check_Finish_Level() {
        iMoved_Sort = iMove_Sort = 0;
        int _Condition = int.Parse(MySetting.CURRENT_LEVEL.Condition_Win);
        if (_Count_Finish >= _Condition)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Polls every 0.4 s while the first belt slot has no child, then makes one decision and ends
    /// through the break. It either rotates the belt and rechecks the win, rechecks the win after a
    /// sort, or re-arms isScroll and starts Wait_Insert_Sort_Basket.
    /// </summary>
    IEnumerator Wait_And_Scroll() {
        while (true) {
            bool wait = false;
            for (int i = 0; i < tbl_Position_Special.Count; i++) {
                Hashtable tbl_pos = (Hashtable)tbl_Position_Special[0];
                int xTemp = (int)tbl_pos["X"];
                int yTemp = (int)tbl_pos["Y"];

                if (Params.MATRIX_BERRY[xTemp, yTemp].transform.childCount == 0) {
                    wait = true;
                    break;
                }
            }

            if (wait) {
                yield return new WaitForSeconds(0.4f);
                continue;
            }

            if (isScroll) {
                yield return new WaitForSeconds(0.2f);
                isScroll = false;
                Scroll_Bel();

                StartCoroutine(CheckWinAgain());
            }
            else if (isSort) {
                isSort = false;
                StartCoroutine(CheckWinAgain());
            }
            else {
                isScroll = true;
                StartCoroutine(Wait_Insert_Sort_Basket());
            }
            break;
        }
    }

    /// <summary>
    /// Moves the item at belt index i into index i+1 only when that slot has no child, so items
    /// queue up behind the first filled slot. The last sprite index stops the chain. Setting isSort
    /// makes a non-rotating Wait_And_Scroll pass recheck the win.
    /// </summary>
    void Sort_Bel(GameObject slot, int i) {
        int _i = i;
        if (_i >= tbl_Sprite_Bel.Count - 1) {
            return;
        }

        Hashtable tbl = (Hashtable)tbl_Position_Special[_i + 1];
        int _X = (int)tbl["X"];
        int _Y = (int)tbl["Y"];

        GameObject slot_To = Params.MATRIX_BERRY[_X, _Y].gameObject;
        if (slot_To.transform.childCount == 0) {
            iMove_Sort++;
            Move_Berry_In_Bel(slot, slot_To, _i + 1);
            isSort = true;
        }
    }

    /// <summary>
    /// The berry gets its own Canvas with overrideSorting at order 5 so it draws over the slots it
    /// passes; the Canvas is removed on arrival. It is reparented to the destination at once,
    /// before the 0.4 s tween ends, so later childCount checks already see the destination as
    /// taken.
    /// </summary>
    void Move_Berry_In_Bel(GameObject slot, GameObject slot_To, int index_To) {
        GameObject berry = slot.transform.GetChild(0).gameObject;

        Hashtable tbl_Data = new Hashtable();
        tbl_Data.Add("berry", berry);
        tbl_Data.Add("slot", slot_To);
        tbl_Data.Add("index_to", index_To);

        berry.AddComponent<Canvas>();
        berry.GetComponent<Canvas>().overrideSorting = true;
        berry.GetComponent<Canvas>().sortingOrder = 5;
        iTween.MoveTo(berry, iTween.Hash("position", slot_To.transform.position,
                                               "time", 0.4f,
                                               "easetype", iTween.EaseType.linear,
                                               "oncomplete", "OnComplete_Move_Berry_In_Bel",
                                               "oncompletetarget", this.gameObject,
                                               "oncompleteparams", tbl_Data));

        berry.transform.SetParent(slot_To.transform);
    }
    /// <summary>
    /// The "slot" entry is the destination slot, held here in the variable berry. Calling Sort_Bel
    /// with it and its index continues the item's travel toward the belt's end, one slot per
    /// completed tween.
    /// </summary>
    public void OnComplete_Move_Berry_In_Bel(Hashtable tbl_Data) {
        GameObject berry = (GameObject)tbl_Data["slot"];
        int Index_To = (int)tbl_Data["index_to"];

        GameObject berry_Temp = (GameObject)tbl_Data["berry"];

        Destroy(berry_Temp.GetComponent<Canvas>());

        Sort_Bel(berry, Index_To);

        iMoved_Sort++;
    }

    #region ADD APPLE____
    /// <summary>
    /// Waits in 0.4 s steps while the pairwise scan finds an empty slot. It then counts the empty
    /// slots among the first tbl_Sprite_Bel.Count belt positions and feeds that many apples.
    /// </summary>
    IEnumerator Add_Apple()
    {
        while (true) {
            bool wait = false;
            for (int i = tblBerrySpecial.Count - 1; i > 0; i--) {
                Hashtable tbl = (Hashtable)tbl_Position_Special[i];
                int x_1 = (int)tbl["X"];
                int y_1 = (int)tbl["Y"];

                Hashtable tbl_2 = (Hashtable)tbl_Position_Special[i - 1];
                int x_2 = (int)tbl_2["X"];
                int y_2 = (int)tbl_2["Y"];

                GameObject slot_1 = Params.MATRIX_BERRY[x_1, y_1].gameObject;
                GameObject slot_2 = Params.MATRIX_BERRY[x_2, y_2].gameObject;
                if (slot_1.transform.childCount == 0 || slot_2.transform.childCount == 0) {
                    wait = true;
                    break;
                }
            }

            if (wait) {
                yield return new WaitForSeconds(0.4f);
                continue;
            }

            int _count = 0;
            for (int i = 0; i < tbl_Sprite_Bel.Count; i++)
            {
                Hashtable tbl = (Hashtable)tbl_Position_Special[i];
                int _X = (int)tbl["X"];
                int _Y = (int)tbl["Y"];
                GameObject slot = Params.MATRIX_BERRY[_X, _Y].gameObject;
                if (slot.transform.childCount <= 0)
                {
                    _count++;
                }
            }
            // Example: two empty slots, Condition_Win "10" and _Count_Finish 3 feed two apples.
            // The display shows 6 and then 5, with waits of 0.5 s and 0.52 s.
            if (_count > 0)
            {
                for (int i = 0; i < _count; i++)
                {
                    Add_Apple_To_Bel();
                    _Count_Finish++;

                    int Condition = int.Parse(MySetting.CURRENT_LEVEL.Condition_Win);
                    txtCondition.text = (Condition - _Count_Finish).ToString();
                    yield return new WaitForSeconds(0.5f + 0.02f * i);
                }
            }

            // The rotation step starts only after every apple for this pass has been launched.
            StartCoroutine(Wait_And_Scroll());
            break;
        }
    }
    /// <summary>
    /// The apple spawns under MainPanel half a unit left of belt slot 0 and slides into it over 0.4
    /// s. It becomes the slot's child only in OnComplete_Add_Apple.
    /// </summary>
    public void Add_Apple_To_Bel() {
        Hashtable tbl = (Hashtable)tbl_Position_Special[0];
        int _X = (int)tbl["X"];
        int _Y = (int)tbl["Y"];
        GameObject slot = Params.MATRIX_BERRY[_X, _Y].gameObject;
        Vector3 pos = slot.transform.position;
        pos.x -= 0.5f;

        GameObject apple = (GameObject)Instantiate(Apple, pos, Quaternion.identity, MainPanel);

        Hashtable tbl_Data = new Hashtable();
        tbl_Data.Add("slot", slot);
        tbl_Data.Add("apple", apple);

        iTween.MoveTo(apple, iTween.Hash("position", slot.transform.position,
                                         "time", 0.4f,
                                         "oncomplete", "OnComplete_Add_Apple",
                                         "oncompletetarget", this.gameObject,
                                         "oncompleteparams", tbl_Data));
    }
    public void OnComplete_Add_Apple(Hashtable tbl_Data) {
        GameObject slot = tbl_Data["slot"] as GameObject;
        GameObject apple = tbl_Data["apple"] as GameObject;
        apple.transform.SetParent(slot.transform);

        // Pushes the new apple onward from index 0 so the entrance can take the next apple.
        Sort_Bel(slot, 0);
    }
    #endregion

    #region SCROLL BEL_
    /// <summary>
    /// Rotates the belt by one step. The item in the last slot is lifted out, every other item
    /// shifts one index forward, and the lifted item re-enters at index 0.
    /// </summary>
    void Scroll_Bel() {
        int index = tbl_Position_Special.Count;
        Hashtable tbl = (Hashtable)tbl_Position_Special[index - 1];
        int _X = (int)tbl["X"];
        int _Y = (int)tbl["Y"];

        GameObject slot = Params.MATRIX_BERRY[_X, _Y].gameObject;
        GameObject berry = slot.transform.GetChild(0).gameObject;
        Vector3 pos_slot = slot.transform.position;
        // An X of 0 sends the outgoing item one unit up; any other X sends it one unit right.
        if (_X == 0)
            pos_slot.y += 1;
        else
            pos_slot.x += 1;

        iTween.MoveTo(berry, iTween.Hash("position", pos_slot, "time", 0.4f, "easetype", iTween.EaseType.linear));
        // Parenting the item to MainPanel takes it out of the last slot before the loop below
        // fills that slot.
        berry.transform.SetParent(this.MainPanel);

        // Going from the end backwards means each destination has already passed its item on
        // before it receives the next one. A slot with no child throws from GetChild and the catch
        // moves on, so the gap shifts one slot forward.
        for (int i = tbl_Position_Special.Count - 2; i >= 0; i--) {
            Hashtable tbl_1 = (Hashtable)tbl_Position_Special[i];
            int _X_1 = (int)tbl_1["X"];
            int _Y_1 = (int)tbl_1["Y"];

            Hashtable tbl_2 = (Hashtable)tbl_Position_Special[i + 1];
            int _X_2 = (int)tbl_2["X"];
            int _Y_2 = (int)tbl_2["Y"];

            try {
                GameObject berry_N = Params.MATRIX_BERRY[_X_1, _Y_1].transform.GetChild(0).gameObject;
                berry_N.AddComponent<Canvas>();
                berry_N.GetComponent<Canvas>().overrideSorting = true;
                berry_N.GetComponent<Canvas>().sortingOrder = 5;

                Vector3 pos_slot_2 = Params.MATRIX_BERRY[_X_2, _Y_2].transform.position;
                iTween.MoveTo(berry_N, iTween.Hash("position", pos_slot_2,
                                                   "time", 0.4f,
                                                   "easetype", iTween.EaseType.linear,
                                                   "oncomplete", "OnComplete_Move_Scroll",
                                                   "oncompletetarget", this.gameObject,
                                                   "oncompleteparams", berry_N));
                berry_N.transform.SetParent(Params.MATRIX_BERRY[_X_2, _Y_2].transform);
            }
            catch
            {

            }
        }
        Hashtable tbl_3 = (Hashtable)tbl_Position_Special[0];
        int _X_3 = (int)tbl_3["X"];
        int _Y_3 = (int)tbl_3["Y"];
        var slot_3 = Params.MATRIX_BERRY[_X_3, _Y_3].gameObject;
        var pos_N = slot_3.transform.position;
        // The lifted item is snapped one unit left of slot 0 and slid into it, closing the loop.
        pos_N.x--;
        berry.transform.position = pos_N;
        iTween.MoveTo(berry, iTween.Hash("position", slot_3.transform.position,
                                         "time", 0.4f,
                                         "easetype", iTween.EaseType.linear));
        berry.transform.SetParent(slot_3.transform);
    }
    /// <summary>
    /// Removes the temporary Canvas added for the move so the berry sorts normally again.
    /// </summary>
    public void OnComplete_Move_Scroll(GameObject berry) {
        Destroy(berry.GetComponent<Canvas>());
    }
    #endregion

    #region SET BACKGROUND FOR MATRIX__
    void Change_Background_Slot_Special(int x, int y, int i) {
        GameObject slot = Params.MATRIX_BERRY[x, y].gameObject;
        slot.GetComponent<UnityEngine.UI.Image>().sprite = Choose_Bel_For_Slot(x, y, i);
    }

    /// <summary>
    /// The sprite code at index i is trimmed and matched as text. Example: " 3 " selects Bel_3. A
    /// code outside "1" to "8" yields null, which clears the slot's Image sprite.
    /// </summary>
    Sprite Choose_Bel_For_Slot(int x, int y, int i) {
        Sprite tempSprite = null;
        string s = tbl_Sprite_Bel[i].ToString().Trim();
        switch (s) {
            case "1":
                tempSprite = this.Bel_1;
                break;
            case "2":
                tempSprite = this.Bel_2;
                break;
            case "3":
                tempSprite = this.Bel_3;
                break;
            case "4":
                tempSprite = this.Bel_4;
                break;
            case "5":
                tempSprite = this.Bel_5;
                break;
            case "6":
                tempSprite = this.Bel_6;
                break;
            case "7":
                tempSprite = this.Bel_7;
                break;
            case "8":
                tempSprite = this.Bel_8;
                break;
        }
        return tempSprite;
    }
    #endregion
    void Test() {
    }
}
