/*
 * Shows a percentage in a text field and counts it up by ten, one step at a time, on each Sale_Up.
 * Once the shown value has reached 50, Sale_Up removes this object instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Sale_Script : MonoBehaviour
{
    public Text txtPercent;

    private int Max_Percent = 50;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void Sale_Up()
    {
        int per = getPercent();
        
        if (per < Max_Percent)
        {
            StartCoroutine(InCrease_Percent(10, 0.05f));
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public int getPercent()
    {
        int per = 0;
        String str=txtPercent.text.Trim();
        if (str.Length == 0)
        {
            per = 0;
        }
        else
        {
            //Get String
            str = str.Substring(0, str.Length - 1);
            // Drops the last character, expected to be the percent sign, so "37%" gives 37; blank
            // text gives 0.
            per = int.Parse(str.Trim());
        }
       
        return per;
    }

    private IEnumerator InCrease_Percent(int limit, float delay)
    {
        int per = getPercent();
        for (int i = 0; i < limit; i++)
        {
            ++per;
            // Starting from 35, the ten steps show 36 to 45 and fire the "isFull" trigger at each
            // of 41 to 45.
            if (per > Max_Percent - 10)
            {
                //Action button
               this.gameObject.GetComponent<Animator>().SetTrigger("isFull");
            }
            txtPercent.text =per + "%";
            yield return new WaitForSeconds(delay);
        }
    }

    public void ChangeSize_Text(int size)
    {
        txtPercent.fontSize = size;
    }
}
