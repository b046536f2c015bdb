/*
 * Runs the buzz mission for a chapter. Each berry raised while the chapter's Check_Time is 0 and
 * its mission reads "BUZZ" in any letter case adds to Buzz_Count and counts down the on-screen
 * condition text. At the end of every raise, a buzz icon pops on the berry and flies to
 * Board_Condition. Check_Finish_Level compares Buzz_Count with the level's Condition_Win.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Chap_1 : Control_Matrix_Script
{
    public GameObject icon_buzz;

    /// <summary>
    /// Raised berries counted under the buzz mission; this class never resets it.
    /// </summary>
    private int Buzz_Count;
	// Use this for initialization
	public  void OnLevelWasLoaded(int level)
    {
        base.OnLevelWasLoaded(level);
        base.InitBoard_Mission();
    }

    public override void Init_Special()
    {
        
    }

    public override void Action_While_Up_Berry()
    {
        base.Action_While_Up_Berry();
        if (MySetting.CURRENT_LEVEL.Chapter_of_Level.Check_Time == 0)
        {
            if(MySetting.CURRENT_LEVEL.Chapter_of_Level.Chapter_Mission.ToUpper() == "BUZZ")
            {
                Buzz_Count++;
                // txtCondition must hold integer text; the counter stops at 0, so "3" becomes "2"
                // and "0" stays "0".
                int Condition = int.Parse(this.txtCondition.text);
                if(Condition > 0)
                {
                    this.txtCondition.text = (Condition - 1).ToString() + string.Empty;
                }
            }
        }
    }

    public override void Action_End_Up_Berry(GameObject berryUp)
    {
        GameObject icon_Buzz = Instantiate(icon_buzz, berryUp.transform.position, Quaternion.identity, berryUp.transform) as GameObject;
        Vector3 pos = icon_Buzz.transform.position;
        // The offset (0.25, 0.2) puts the icon up and to the right of the berry it is parented to.
        pos.x += .25f;
        pos.y += .2f;
        icon_Buzz.transform.position = pos;
        StartCoroutine(Action_Amimation(icon_Buzz));
    }

    #region Check_Status_Game
    public override bool Check_Finish_Level()
    {
        int Num_Win = int.Parse(MySetting.CURRENT_LEVEL.Condition_Win);
        if (Buzz_Count >= Num_Win)
        {
            return true;
        }
        return false;
    }
    #endregion

    #region Animation_Condition
    IEnumerator Action_Amimation(GameObject icon)
    {
        GameObject berry = icon.transform.parent.gameObject;
        Vector3 scale = icon.transform.localScale;
        berry.GetComponent<Animator>().SetTrigger("isSelect");
        iTween.ScaleTo(icon, iTween.Hash(
            "x", scale.x + 15,
            "y", scale.y + 15,
            "time", .4f
            ));
        // Each wait is 0.3 s against 0.4 s tweens, so each tween starts before the previous one
        // ends; the icon is destroyed 0.9 s after start.
        yield return new WaitForSeconds(0.3f);
        iTween.ScaleTo(icon, iTween.Hash(
            "x", scale.x,
            "y", scale.y,
            "time", .4f
            ));

        yield return new WaitForSeconds(0.3f);
        iTween.MoveTo(icon, iTween.Hash(
            "position", Board_Condition.position,
            "time", .4f
            ));
        yield return new WaitForSeconds(0.3f);
        Destroy(icon);
    }
    #endregion
}
