/*
 * Runs a level where cakes sit over groups of four locked board slots and collect cleared berries
 * of ID _ID_Special next to them. Init_Special treats each run of four special positions as one
 * cake, clears and locks those slots, and places a cake on the first slot of each run. When a
 * match is removed, Check looks at each remaining corner's outward neighbours, and CheckMission
 * flies matching berries into that cake instead of the basket. Full cakes free their slots, fly to
 * the condition board and count toward Condition_Win. SortAgain runs once all departing cakes
 * finish moving, or at once if none departs.
 */
using System;
using UnityEngine;
using System.Collections;
using StarDropGame;

public class Chap_7 : Control_Matrix_Script {
    public GameObject _Cake;
    public GameObject _StrawBerry_Anim;
    /// <summary>
    /// Berry ID that cakes take; 1 here.
    /// </summary>
    int _ID_Special = 1;

    /// <summary>
    /// Cakes in creation order, so cake k owns special positions 4k to 4k+3. Finished cakes are set
    /// to null rather than removed, which keeps that mapping.
    /// </summary>
    ArrayList lst_Cake;
    /// <summary>
    /// Special positions keyed 0 to Count-1, each with "X" and "Y". Remove_Cake nulls the entries
    /// of a finished cake so Check skips them.
    /// </summary>
    Hashtable tbl_position_special;

    /// <summary>
    /// Cake_Move counts cakes sent off and Cake_Moved those whose move completed; SortAgain waits
    /// until the two match.
    /// </summary>
    int Cake_Move = 0;
    int Cake_Moved = 0;

    private int Count_Finish = 0; 

    public void OnLevelWasLoaded(int level)
    {
        base.OnLevelWasLoaded(level);
        base.InitBoard_Mission();
        tbl_position_special = new Hashtable();
        lst_Cake = new ArrayList();
        Init_Special();
    }
    void Start() {
        Test();
    }

    /// <summary>
    /// Example: positions 0 to 7 make two cakes, created at positions 0 and 4. Each special slot's
    /// current child is destroyed and the slot locked, so the block holds no berry.
    /// </summary>
    public override void Init_Special() {
        tbl_position_special = MySetting.CURRENT_LEVEL.Table_Postion_Special();
        for (int i = 0; i < tbl_position_special.Count; i++) {
            Hashtable tbl = (Hashtable)tbl_position_special[i];
            int _X = (int)tbl["X"];
            int _Y = (int)tbl["Y"];
            if (i % 4 == 0) {
                InitCake(_X, _Y);
            }
            Destroy(Params.MATRIX_BERRY[_X, _Y].transform.GetChild(0).gameObject);
            Params.MATRIX_BERRY[_X, _Y].IsLock = true;
        }
    }

    /// <summary>
    /// Only a check that removes berries runs Check, which lets cakes claim neighbouring special
    /// berries.
    /// </summary>
    public override void Action_End_Check_Win_At_Point(GameObject Slot, bool Remove)
    {
        if (Remove)
        {
            Check();
        }
    }

    /// <summary>
    /// Leaf-fall animations play one after another, and the routine polls every 0.3 s until all
    /// have reported done. Each remaining entry in tblBerryRemove is then removed or, if
    /// Action_Begin_Remove_Berry refuses it, subtracted from numBerryMoveBottom.
    /// </summary>
    protected override IEnumerator Begin_Move_Berry_To_Basket()
    {
        //Anim Leaf Fall
        if (Num_Anim_Leaf > 0)
        {
            for (int i = 0; i < Num_Anim_Leaf; i++)
            {
                Hashtable tbl = tbl_Berry_Level_2_Remove[i] as Hashtable;
                Vector3 pos = (Vector3)tbl["POS"];
                int x = (int)tbl["X"];
                int y = (int)tbl["Y"];
                int ydirec = (int)tbl["Y_DIRECT"];

                yield return StartCoroutine(RunAnimation_Leaf_Fall(pos, x, y, ydirec, 0f));
                delay_leaf_fall = 0.02f;
            }
        }

        while (Num_Anim_Leaf_Was_Action < Num_Anim_Leaf)
        {
            yield return new WaitForSeconds(0.3f);
        }

        yield return new WaitForSeconds(0.1f);

        Action_Begin_Move_To_Basket();

        foreach (Int32 key in tblBerryRemove.Keys)
        {
            // An entry whose slot has no child makes GetChild throw; the empty catch skips it and
            // the loop continues.
            try
            {
                if (Action_Begin_Remove_Berry((tblBerryRemove[key] as Slot_Script).gameObject.transform.GetChild(0).gameObject))
                {
                    Remove_Berry(tblBerryRemove[key] as Slot_Script);
                }
                else
                {
                    numBerryMoveBottom--;
                }
            }
            catch { }
        }

        foreach (Hashtable tblData in arrayBerryUpLevel)
        {
            Action_While_Up_Berry();
            int _ID = (int)tblData["_ID"];
            int _X = (int)tblData["_X"];
            int _Y = (int)tblData["_Y"];
            int Level = (int)tblData["_LevelUp"];

            // Coordinates pass by ref so the call can move the spawn point; the berry is created
            // at whatever cell they name afterwards.
            Find_Pos_Init_Berry_Special(ref _X, ref _Y);
            Transform parent = Params.MATRIX_BERRY[_X, _Y].gameObject.transform;
            Vector3 pos = parent.position;
            GameObject berryUp = (GameObject)Instantiate(arrayBerry[getIndex_Berry_From_ID(_ID)], pos, Quaternion.identity, parent);

            Up_Berry(_X, _Y, Level);
            Params.MATRIX_BERRY[_X, _Y].IsEmpty = false;
            Action_End_Up_Berry(berryUp);
            
        }

        // Runs after every removal and level-up of this pass, so cakes are judged with all berries
        // added so far.
        Action_End_Remove_Berry();

        arrayBerryUpLevel.Clear();
    }

    /// <summary>
    /// Each cake whose Check_Final reports true is nulled in lst_Cake and counted in Cake_Move, for
    /// the callback tally, and in Count_Finish, for the win. With no finished cake, SortAgain runs
    /// here; otherwise OnComplete_Cake_Move runs it.
    /// </summary>
    public override void Action_End_Remove_Berry()
    {
        bool a = false;
        for (int i = 0; i < lst_Cake.Count; i++) {
            GameObject hp = lst_Cake[i] as GameObject;
            if (hp != null && hp.GetComponent<Cake_Script>().Check_Final()) {
                lst_Cake[i] = null;
                Cake_Move++;
                Count_Finish++;
                a = true;
                StartCoroutine(Remove_Cake(i, hp));
            }
        }
        if (!a) {
            SortAgain();
        }
    }

    /// <summary>
    /// Resets the cake tallies; int.Parse throws if Condition_Win is not a plain integer.
    /// </summary>
    public override bool Check_Finish_Level() {
        Cake_Move = 0;
        Cake_Moved = 0;
        int _Condition = int.Parse(MySetting.CURRENT_LEVEL.Condition_Win);
        if (Count_Finish >= _Condition)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Example: cake index 2 frees positions 8 to 11, marking each empty and unlocked and nulling
    /// its table entry. After 0.5 s the cake flies to Board_Condition while shrinking to 0.1 over 1
    /// s, and the displayed goal drops by one.
    /// </summary>
    IEnumerator Remove_Cake(int index, GameObject myCake) {
        yield return new WaitForSeconds(0.2f);//wait anim cake
        int i = 0;
        i = index * 4;
        int limit = i + 4;
        while (i < limit) {
            Hashtable tbl = (Hashtable)tbl_position_special[i];
            int _X = (int)tbl["X"];
            int _Y = (int)tbl["Y"];
            Params.MATRIX_BERRY[_X, _Y].IsEmpty = true;
            Params.MATRIX_BERRY[_X, _Y].IsLock = false;
            tbl_position_special[i] = null;
            i++;
        }

        yield return new WaitForSeconds(0.5f);

        iTween.MoveTo(myCake, iTween.Hash("position", Board_Condition.position,
                                          "time", 0.4f,
                                          "oncomplete", "OnComplete_Cake_Move",
                                          "oncompletetarget", this.gameObject,
                                          "oncompleteparams", myCake));
        iTween.ScaleTo(myCake, iTween.Hash("x", 0.1f, "y", 0.1f, "time", 1f));

        int mision = int.Parse(txtCondition.text);
        txtCondition.text = (mision - 1) + "";
    }

    void Check() {
        // Null entries belong to finished cakes and are skipped.
        for (int i = 0; i < tbl_position_special.Count; i++) {
            Hashtable tbl = (Hashtable)tbl_position_special[i];
            if (tbl != null && tbl.Count != 0) {
                int _X = (int)tbl["X"];
                int _Y = (int)tbl["Y"];
                int index = -1;
                int index2 = -1;
                // i % 4 picks the corner of the cake and i / 4 the cake. Each corner checks its
                // two outward neighbours as flat indices X*Height+Y, none past the left or right
                // edge. For example, corner 0 at (3,2) with Height 8 checks 18 and 25.
                int index5 = i % 4;
                int index6 = i / 4;
                switch (index5) {
                    case 0:
                        index = (_X - 1) * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + _Y;//x - 1
                        index2 = _Y > 0 ? _X * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + (_Y - 1) : -1;//y - 1
                        break;
                    case 1:
                        index = (_X - 1) * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + _Y;//x - 1
                        index2 = _Y < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width - 1 ? _X * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + (_Y + 1) : -1;//y + 1
                        break;
                    case 2:
                        index = (_X + 1) * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + _Y;//x + 1
                        index2 = _Y > 0 ? _X * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + (_Y - 1) : -1;//y - 1
                        break;
                    case 3:
                        index = (_X + 1) * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + _Y;//x + 1
                        index2 = _Y < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width - 1 ? _X * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + (_Y + 1) : -1;//y + 1
                        break;
                }
                if (index != -1) {
                    CheckMission(index, index6);
                }
                if (index2 != -1) {
                    CheckMission(index2, index6);
                }
            }
        }
    }

    /// <summary>
    /// Acts only when the neighbour at that flat index is in tblBerryRemove with ID _ID_Special. In
    /// that case every entry with that ID is gathered, not only the neighbour. Keys go into a
    /// separate list because removing from tblBerryRemove while enumerating it would throw.
    /// </summary>
    void CheckMission(int index, int cake) {
        ArrayList lst = new ArrayList();
        if (tblBerryRemove.ContainsKey(index) && (tblBerryRemove[index] as Slot_Script).getID == _ID_Special) {
            foreach (DictionaryEntry kvp in tblBerryRemove) {
                Slot_Script data = (Slot_Script)kvp.Value;
                if (data.getID == _ID_Special) {
                    lst.Add(kvp.Key);
                }
            }
        }
        // Each gathered berry is replaced by an animation object that flies to the cake centre and
        // shrinks to 0.3, and the berry is destroyed. The cake counts it, the slot is marked
        // empty, and the key leaves tblBerryRemove and numBerryMoveBottom so the basket flow never
        // sees it.
        foreach (int key in lst) {
            Slot_Script slot = tblBerryRemove[key] as Slot_Script;
            GameObject berry = slot.transform.GetChild(0).gameObject;
            GameObject Anim = (GameObject)Instantiate(_StrawBerry_Anim, berry.transform.position, Quaternion.identity);
            GameObject cakegobj = (GameObject)lst_Cake[cake];
            Vector3 pos = cakegobj.GetComponent<Cake_Script>().pos_Center();
            iTween.MoveTo(Anim, iTween.Hash("position", pos,
                                            "time", 0.4f,
                                            "oncomplete", "OnComplete_Berry_Move_To_Cake",
                                            "oncompletetarget", this.gameObject,
                                            "oncompleteparams", Anim));
            iTween.ScaleTo(Anim, iTween.Hash("x", 0.3f, "y", 0.3f, "time", 1f));
            Destroy(berry);
            cakegobj.GetComponent<Cake_Script>().Add_Straw_Berry();
            slot.IsEmpty = true;
            tblBerryRemove.Remove(key);
            numBerryMoveBottom--;
        }
    }

    public void OnComplete_Berry_Move_To_Cake(GameObject berry) {
        Destroy(berry);
    }

    /// <summary>
    /// Called once per departing cake; when Cake_Moved reaches Cake_Move, SortAgain runs after 0.02
    /// s.
    /// </summary>
    public IEnumerator OnComplete_Cake_Move(GameObject myCake) {
        Cake_Moved++;
        Destroy(myCake);
        if (Cake_Moved >= Cake_Move) {
            yield return new WaitForSeconds(0.02f);
            SortAgain();
        }
    }

    /// <summary>
    /// The cake is parented to the slot. Its local position is then offset by 43 and -15, converted
    /// through MainPanel into world space, and applied.
    /// </summary>
    void InitCake(int x, int y) {
        Vector3 pos = Params.MATRIX_BERRY[x, y].transform.position;
        GameObject cake = (GameObject)Instantiate(_Cake, pos, Quaternion.identity, Params.MATRIX_BERRY[x, y].transform);
        pos = cake.transform.localPosition;
        pos.x += 43;
        pos.y -= 15;
        Vector3 wpc = MainPanel.TransformPoint(pos);
        cake.transform.position = wpc;
        lst_Cake.Add(cake);
    }
    void Test() {
    }
}
