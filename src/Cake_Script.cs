/*
 * Shows up to three strawberries on a cake, fading each in as it is added; Check_Final reports
 * when all three are on.
 */
using UnityEngine;
using System.Collections;

public class Cake_Script : MonoBehaviour 
{
    public GameObject dau_1;
    public GameObject dau_2;
    public GameObject dau_3;

    int num_strawberry_was_add;

    int Max_StrawBerry;
    void Awake()
    {
        num_strawberry_was_add = 0;
        Max_StrawBerry = 3;
        // All three take dau_1's colour with alpha zero, so they start hidden and share its tint.
        Color color = dau_1.GetComponent<SpriteRenderer>().color;
        color.a = 0;
        dau_1.GetComponent<SpriteRenderer>().color = color;
        dau_2.GetComponent<SpriteRenderer>().color =color;
        dau_3.GetComponent<SpriteRenderer>().color = color;
    }
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public Vector3 pos_Center()
    {
        return dau_1.transform.position;
    }


    public void Add_Straw_Berry()
    {
        if (num_strawberry_was_add < Max_StrawBerry)
        {
            // Calls beyond the third are ignored, so the count never exceeds Max_StrawBerry and
            // the switch always finds a sprite.
            num_strawberry_was_add++;
            Enable_StrawBerry();
        
        }
        
    }

    void Enable_StrawBerry()
    {
        GameObject dau = null;

        switch (num_strawberry_was_add)
        {
            case 1:
                dau = this.dau_1;
                break;
            case 2:
                dau = this.dau_2;
                break;
            case 3:
                dau = this.dau_3;
                break;
        }

        StartCoroutine(Fade_In(dau, 0.005f));
    }

    public bool Check_Final()
    {
        if (num_strawberry_was_add >= Max_StrawBerry)
        {
            return true;
        }
        return false;
    }

    IEnumerator Fade_In(GameObject obj,float delay)
    {
        Color c = obj.GetComponent<SpriteRenderer>().color;
        // Alpha rises by 0.1 per step with a 0.005 s wait, so a hidden berry is fully shown after
        // about ten steps.
        while (c.a < 1.0f)
        {
            c.a += 0.1f;
            obj.GetComponent<SpriteRenderer>().color = c;
            yield return new WaitForSeconds(delay);
        }
    }
}
