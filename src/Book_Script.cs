/*
 * Labels and colours the four level icons of a chapter book whenever it is enabled, reading the
 * chapter from a shared text found by the name "Number Chapter". Level numbers run four per
 * chapter, and icons above the player's unlocked level are greyed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class Book_Script : MonoBehaviour
{
    #region ProPerty of Number Chapter

    /// <summary>
    /// Static, so the first book to wake finds it and all later books reuse that reference.
    /// </summary>
    [HideInInspector]
    public static Text Number_Chapter = null;

    const int Max_Level_In_Chap = 4;
    Text Num_1;
    Text Num_2;
    Text Num_3;
    Text Num_4;


    #endregion

    void Awake()
    {
        if (Number_Chapter == null)
        {
            Number_Chapter = GameObject.Find("Number Chapter").GetComponent<Text>();
        }
        for (int i = 0; i < this.gameObject.transform.childCount; i++)
        {
            GameObject get_child = this.gameObject.transform.GetChild(i).gameObject;
            // Child names are matched case-insensitively after trimming, so "num_1" also fills
            // Num_1; all four must be found, as OnEnable writes each without a check.
            switch (get_child.name.ToUpper().Trim())
            {
                case "NUM_1":
                    this.Num_1 = get_child.GetComponent<Text>();
                    break;
                case "NUM_2":
                    this.Num_2 = get_child.GetComponent<Text>();
                    break;
                case "NUM_3":
                    this.Num_3 = get_child.GetComponent<Text>();
                    break;
                case "NUM_4":
                    this.Num_4 = get_child.GetComponent<Text>();
                    break;
            }
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void OnEnable()
    {
        if (Number_Chapter == null)
        {
            Number_Chapter = GameObject.Find("Number Chapter").GetComponent<Text>();
        }

        #region Show chapter Number::
        // Chapter 3 labels its slots 9, 10, 11 and 12.
        int chap_num = int.Parse(Number_Chapter.text.Trim());
        this.Num_1.text = (((chap_num - 1) * Max_Level_In_Chap) + 1).ToString();
        this.Num_2.text = (((chap_num - 1) * Max_Level_In_Chap) + 2).ToString();
        this.Num_3.text = (((chap_num - 1) * Max_Level_In_Chap) + 3).ToString();
        this.Num_4.text = (((chap_num - 1) * Max_Level_In_Chap) + 4).ToString();
        Lock_Level(chap_num, this.gameObject);
        #endregion
    }

    /// <summary>
    /// Greys icons of levels beyond the unlocked level and shows the others in full colour;
    /// chapter 2 Icon_3 is level 7.
    /// </summary>
    public void Lock_Level(int Chap,GameObject Book)
    {
        // Equals (Chap - 1) × 4, the level just before this chapter's first slot.
        int start_index_level = (Chap*Max_Level_In_Chap)-Max_Level_In_Chap;

        int level_unlock = Player_Pref_Script.getLevel();

        string str = "Icon_1 Icon_2 Icon_3 Icon_4";
        for (int i = 0; i < Book.transform.childCount; i++)
        {
            GameObject get_child = Book.transform.GetChild(i).gameObject;

            // A child counts as an icon when its name occurs in str; the digit after its
            // underscore is its slot in the chapter.
            if (str.Contains(get_child.name))
            {

                string[] element = get_child.name.Split('_');

                int index = int.Parse(element[1].Trim());
                int level = start_index_level + index;
                // With 5 levels unlocked in chapter 2, Icon_1 (level 5) shows white while Icon_2
                // to Icon_4 are greyed to an opaque 0.663 on each channel.
                if (level > level_unlock)
                {
                    Color get = get_child.GetComponent<Image>().color;
                    get.b = 0.663f;
                    get.g = 0.663f;
                    get.r = 0.663f;
                    get.a = 1;
                    get_child.GetComponent<Image>().color = get;
                }
                else
                {
                    get_child.GetComponent<Image>().color = Color.white;
                }
            }
        }



    }

}
