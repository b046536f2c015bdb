/*
 * Runs the board rules for levels that place blenders at fixed cells. After the base setup,
 * Init_Special locks each cell named in the level's position table and swaps its first child for a
 * blender. On each check-again pass, every blender collects the special berries in its 3x3 block.
 * Each collected berry is destroyed and its slot marked empty, an icon tweens into the blender
 * with particles, and the on-screen condition counts down. _Count_Finish keeps the tally that
 * decides the win, and SortAgain is called once after every launched icon has arrived.
 */
using System;
using System.Collections;
using UnityEngine;

public class Chap_9 : Control_Matrix_Script
{
    //---ID SPECIAL ---
    private int ID_Special = 6;

    private Hashtable tbl_Position_Special;
    /// <summary>
    /// berry_move counts icons launched and berry_moved counts icons that reached a blender. All
    /// launches happen synchronously in one check pass, before any tween can complete, so
    /// berry_move is final before berry_moved starts rising.
    /// </summary>
    private int berry_move = 0;
    private int berry_moved = 0;
    public GameObject _Blender;
    public GameObject _Berry_ICO;

    public GameObject _Particle_1;
    public GameObject _Particle_2;

    private int _Count_Finish;

    public void OnLevelWasLoaded(int level)
    {
        // Init_Special runs after the two base calls because it reads and changes cells of
        // Params.MATRIX_BERRY.
        base.OnLevelWasLoaded(level);
        base.InitBoard_Mission();
        Init_Special();
    }

    public override void Init_Special()
    {
        tbl_Position_Special = MySetting.CURRENT_LEVEL.Table_Postion_Special();

        foreach (DictionaryEntry item in tbl_Position_Special)
        {
            Hashtable hash_Value = (Hashtable)(item.Value);

            int x = (int)hash_Value["X"];
            int y = (int)hash_Value["Y"];
            Params.MATRIX_BERRY[x, y].IsLock = true;
            // Destroy is deferred to the end of the frame, so in later frames the new blender is
            // the first child that Check_And_Remove reads with GetChild(0).
            Destroy(Params.MATRIX_BERRY[x, y].transform.GetChild(0).gameObject);

            GameObject _blend = Instantiate(_Blender,
                Params.MATRIX_BERRY[x, y].transform.position,
                Quaternion.identity,
                Params.MATRIX_BERRY[x, y].transform) as GameObject;
        }
    }

    public override void Action_End_Check_Again()
    {
        // Example: if one blender has two special berries beside it and another has one, matched
        // is 3 and _Count_Finish grows by 3. The base check is then skipped in this pass, and
        // SortAgain follows from the last icon's callback; the base logic runs only when nothing
        // was collected.
        int matched = 0;
        foreach (DictionaryEntry item in tbl_Position_Special)
        {
            Hashtable hash_Value = (Hashtable)(item.Value);

            int x = (int)hash_Value["X"];
            int y = (int)hash_Value["Y"];
            matched += Check_And_Remove(x, y);
        }
        if (matched > 0)
        {
            _Count_Finish += matched;
        }
        else
        {
            base.Action_End_Check_Again();
        }
    }

    public override bool Check_Finish_Level()
    {
        // Condition_Win is parsed on each call; with "10" the level counts as won once ten special
        // berries have been collected in total.
        int condition_win = int.Parse(MySetting.CURRENT_LEVEL.Condition_Win.Trim());
        if (_Count_Finish >= condition_win)
        {
            return true;
        }
        return false;
    }

    private int Check_And_Remove(int x, int y)
    {
        int matched = 0;

        GameObject blended = Params.MATRIX_BERRY[x, y].gameObject; //Get GameObject Blended

        // The blender is the cell's first child; its Animator and position serve every berry this
        // cell collects.
        GameObject blend_ico = blended.transform.GetChild(0).gameObject; // Get _Blender GameObject

        //Check 8 position around box have Special Berry
        for (int i = x - 1; i < x + 2; i++)
        {
            // The loops cover the 3x3 block from x-1,y-1 to x+1,y+1, the center cell included.
            // Each match adds one to both berry_move and the returned count.
            for (int j = y - 1; j < y + 2; j++)
            {
                //have Special
                if (Params.MATRIX_BERRY[i, j].getID == ID_Special)
                {
                    berry_move++;

                    GameObject berryDie = Params.MATRIX_BERRY[i, j].transform.GetChild(0).gameObject;
                    matched++;

                    // The flying icon is a separate object placed where the berry was, so the
                    // berry can be destroyed at once while the icon animates.
                    GameObject berry_ico = Instantiate(_Berry_ICO, berryDie.transform.position, Quaternion.identity) as GameObject;
                    Destroy(berryDie); //destroy berry

                    //Set the special slot empty
                    Params.MATRIX_BERRY[i, j].IsEmpty = true;

                    // Each collected berry retriggers the rotation and starts a fresh particle
                    // burst. Its icon moves to the blender in 0.3 seconds while shrinking toward
                    // 0.1. iTween calls OnComplete_Move_To_Blended by name on this object, so
                    // renaming that public method breaks the path to SortAgain.
                    blend_ico.GetComponent<Animator>().SetTrigger("isRotation");

                    //Effect Rotation to blender
                    Animation_Blended_Rotation(blend_ico);

                    //Tween move to blended
                    iTween.MoveTo(berry_ico,
                        iTween.Hash("position", blended.transform.position,
                                    "time", (float)0.3,
                                    "oncomplete", "OnComplete_Move_To_Blended",
                                    "oncompletetarget", this.gameObject,
                                    "oncompleteparams", berry_ico));
                    //tween scale
                   
                    iTween.ScaleTo(berry_ico, iTween.Hash("x", 0.1f,
                                                          "y", 0.1f,
                                                          "time", 1f));

                    //Diminish Condition
                    Diminish_Condition();
                }
            }
        }
        return matched;
    }

    private void Diminish_Condition()
    {
        // Reads the displayed number back from the text and lowers it by one, never below zero:
        // "3" becomes "2", and "0" stays "0".
        int current_cateria = int.Parse(txtCondition.text.Trim());
        if (current_cateria > 0)
        {
            txtCondition.text = (current_cateria - 1) + string.Empty;
        }
    }

    public void OnComplete_Move_To_Blended(GameObject berry_ico)
    {
        berry_moved++;
        //Destroy return berry ico
        Destroy(berry_ico);

        // Only the arrival that brings berry_moved up to berry_move resets both counters and calls
        // SortAgain. Three icons launched in one pass therefore give a single SortAgain, after the
        // third arrives.
        if (berry_moved >= berry_move)
        {
            berry_move = 0;
            berry_moved = 0;
            //Sort slot empty
            SortAgain();
        }
    }

    private void Animation_Blended_Rotation(GameObject _Blender)
    {
        //particle base
        int count_particle = 10;
        // The parameter hides the _Blender field and is the blender instance inside the cell. Ten
        // _Particle_1 drift up to 0.7 units per axis in 0.7 seconds and are then destroyed. On
        // even i (0, 2, 4, 6 and 8), five _Particle_2 also drift out, so each collected berry
        // yields fifteen particles.
        for (int i = 0; i < count_particle; i++)
        {
            float RandomRate_X = UnityEngine.Random.Range(-0.7f, 0.7f);
            float RandomRate_Y = UnityEngine.Random.Range(-0.7f, 0.7f);
            GameObject particle = Instantiate(_Particle_1,
                _Blender.transform.position,
                Quaternion.identity) as GameObject;

            Vector3 particle_pos = _Blender.transform.position;
            particle_pos.x += RandomRate_X;
            particle_pos.y += RandomRate_Y;
            iTween.MoveTo(particle, iTween.Hash("position", particle_pos,
                                                 "time", (float)0.7,
                                                 "easetype", iTween.EaseType.linear,
                                                 "oncomplete", "OnComplete_Particle_1_Move",
                                                 "oncompletetarget", this.gameObject,
                                                 "oncompleteparams", particle));

            iTween.ScaleTo(particle, iTween.Hash("x", (float)1.0,
                                                 "y", (float)1.0,
                                                 "time", 0.5f,
                                                 "oncomplete", "OnComplete_particle_1_Scale",
                                                 "oncompletetarget", this.gameObject,
                                                 "oncompleteparams", particle));

            //Effect second
            if (i % 2 == 0)
            {
                float RandomRate_X1 = UnityEngine.Random.Range(-0.7f, 0.7f);
                float RandomRate_Y1 = UnityEngine.Random.Range(-0.7f, 0.7f);

                Vector3 particle_pos_1 = _Blender.transform.position;
                particle_pos_1.x += RandomRate_X1;
                particle_pos_1.y += RandomRate_Y1;

                GameObject particle_second = Instantiate(_Particle_2,
                        _Blender.transform.position,
                        Quaternion.identity) as GameObject;

                iTween.MoveTo(particle_second, iTween.Hash("position", particle_pos_1,
                                                "time", (float)0.5,
                                                "easetype", iTween.EaseType.linear,
                                                "oncomplete", "OnComplete_Particle_1_Move",
                                                "oncompletetarget", this.gameObject,
                                                "oncompleteparams", particle_second));

                iTween.ScaleTo(particle_second, iTween.Hash("x", (float)1.0,
                                                 "y", (float)1.0,
                                                 "time", 0.3f));
            }
        }
    }

    //-------------On complete action particle
    public void OnComplete_Particle_1_Move(GameObject particle)
    {
        Destroy(particle);
    }

    public void OnComplete_particle_1_Scale(GameObject particle)
    {
        // Runs when a _Particle_1 has finished growing and starts its shrink to 0.2.
        iTween.ScaleTo(particle, iTween.Hash("x", (float)0.2,
                                                 "y", (float)0.2,
                                                 "time", 0.3f));
    }
}
