/*
 * Steps through help pages one at a time, wrapping at both ends; on exit it releases the shared
 * move lock and removes itself.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Help_Script : MonoBehaviour {

    public GameObject[] Teps;
    private int count_tep;
    // Use this for initialization
    void Awake()
    {
        // The loop starts at 1, so page 0 keeps its scene state and is shown first.
        for (int i = 1; i < Teps.Length; i++)
        {
            Teps[i].SetActive(false);
        }
        count_tep = 0;
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update () {
		
	}

    public void Next_Tep(BaseEventData data)
    {
        Teps[count_tep].SetActive(false);
        // Wraps: page 0 follows the last page, and Prev_Tep goes from 0 to the last page.
        if (count_tep < (Teps.Length - 1))
        {
            count_tep++;
        }
        else
        {
            count_tep = 0;
        }
        Teps[count_tep].SetActive(true);
    }

    public void Prev_Tep(BaseEventData data)
    {
        Teps[count_tep].SetActive(false);
        if (count_tep > 0)
        {
            count_tep--;
        }
        else
        {
            count_tep = (Teps.Length - 1);
        }
        Teps[count_tep].SetActive(true);
    }

    public void Exit_Help(BaseEventData data)
    {
        Control_Matrix_Script._LOCK_MOVE = false;
        Destroy(this.gameObject);
    }
}
