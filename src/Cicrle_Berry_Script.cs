/*
 * Moves five berries round a loop of iTween paths named Path_1 onward. Each berry advances one
 * path per lap, and a new lap starts only after all five report finishing.
 */
using UnityEngine;
using System.Collections;

public class Cicrle_Berry_Script : MonoBehaviour
{
    /************Property*************/
    int[] indexPath;

    public GameObject[] Berry;


    int _count_Move;

    int berry_finish_move;

    // Use this for initialization
    void Start()
    {
        indexPath = new int[this.Berry.Length];

        StartCoroutine(Run_Berry());
    }

    // Update is called once per frame
    void Update()
    {
    }

    IEnumerator Run_Berry()
    {
        yield return new WaitForSeconds(0.2f);
        // Berry i starts on path index i, so berry 0 begins on Path_1 and berry 4 on Path_5.
        for (int i = 0; i < 5; i++)
        {
            indexPath[i] = i;
        }
        Action_Run_Around_Cicrle();
    }

    public IEnumerator OnComplete_Move()
    {
        yield return new WaitForSeconds(0.0f);
        berry_finish_move++;
        // Each move's completion counts once here; the fifth resets the count and starts the next
        // lap.
        if (berry_finish_move == 5)
        {
            berry_finish_move = 0;
            _count_Move++;
            Action_Run_Around_Cicrle();
        }
    }

    void Action_Run_Around_Cicrle()
    {
        for (int i = 0; i < 5; i++)
        {
            int index = indexPath[i];
            string _Move_Path = "Path_" + (index+1).ToString();
            GameObject berry = this.Berry[i];

            // Indexes wrap after Berry.Length - 1: with five berries, index 4 uses Path_5 and then
            // returns to 0.
            if (index < Berry.Length - 1)
            {
                indexPath[i] = index + 1;
            }
            else
            {
                indexPath[i] = 0;
            }

            iTween.MoveTo(berry, iTween.Hash("path", iTweenPath.GetPath(_Move_Path), "time", 3f, "easetype", iTween.EaseType.easeOutCirc, "oncomplete", "OnComplete_Move", "oncompletetarget", this.gameObject));


        }
    }
}
