/*
 * Flies this object once to the object named "Board" over 0.7 s and destroys it on arrival; later
 * calls do nothing.
 */
using UnityEngine;

public class Box_Full_Script : MonoBehaviour
{
    bool isMove = true;
    public void Action_Move_Top()
    {
        if (isMove)
        {
            GameObject board = GameObject.Find("Board");

            iTween.MoveTo(this.gameObject, iTween.Hash("position", board.transform.position, "time", 0.7f, "oncomplete", "OnComplete_Move"));
            isMove = false;

        }

    }

    public void OnComplete_Move()
    {
        Destroy(this.gameObject);
    }
}
