/*
 * Runs the chapter-select menu: chapter books slide in and out of view, with hidden books kept in
 * a stack on each side and a text holding the current chapter number. On the session's first run
 * it grants daily turns from a fetched date, then steps forward to the chapter of the highest
 * unlocked level. Picking a level spends one life, works out the global level number and loads the
 * gameplay scene; a locked level shows a brief message instead.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;



public class BookMenu_Script : MonoBehaviour
{
    public const string COLOR_NON_UNLOCK = "A8A9A9FF";



    [SerializeField]
    GameObject[] lstBook;

    [SerializeField]
    GameObject BookHiden;
    [SerializeField]
    GameObject Messenger_Dialog;
    [SerializeField]
    GameObject Board_Dialog_Out_Turn;
    [SerializeField]
    Text Number_Chapter;
    [SerializeField]
    GameObject Panel_Waiting;
    [SerializeField]
    GameObject LifeOfPlayer;




    /// <summary>
    /// Left holds books passed going forward, Right those still ahead; the top of each is the next
    /// to show in that direction.
    /// </summary>
    Stack Left;
    Stack Right;

    Vector3 positionShow;
    Vector3 positionHide;

    GameObject Current_Book;

    bool isTest;
    void Awake()
    {
        Panel_Waiting.SetActive(true);
        StartCoroutine(Init());
        if (isTest)
        {
            Player_Pref_Script.setLifeOfPlayer(5);
        }

    }

    /// <summary>
    /// Turns are settled before the life display is refreshed, so the shown count already includes
    /// any daily bonus.
    /// </summary>
    IEnumerator Init()
    {
        //laylai số lượng turn của ngày đang chơi nếu sang ngày mới thì thôi
        if (Params.First_Time)
        {
            yield return StartCoroutine(Get_Turn_Of_Day());
            Params.First_Time = false;
        }
        else
        {
            yield return new WaitForEndOfFrame();
        }
        LifeOfPlayer.GetComponent<LifeOfPlayer_Script>().setLife();

        //khoi gia tri cho cai pointer
        Left = new Stack(lstBook.Length);
        Right = new Stack(lstBook.Length);

        Current_Book = lstBook[0];

        positionShow = Current_Book.transform.position;
        // Books leaving backward return to where the second book starts, so lstBook needs at least
        // two entries.
        positionHide = lstBook[1].transform.position;

        // Pushing from last down to index 1 leaves lstBook[1] on top, so the first NextChapter
        // shows book 2.
        for (int i = lstBook.Length - 1; i > 0; i--)
        {
            Right.Push(lstBook[i]);
            lstBook[i].SetActive(false);
        }
        SoundManager.INSTANCE.Play_Stop_Menu(true);
        yield return StartCoroutine(Move_To_Level_Unlock());
        Params.Max_Level = lstBook.Length * Chapter.LEVEL_IN_CHAPTER;

        Panel_Waiting.SetActive(false);

    }

    IEnumerator Get_Turn_Of_Day()
    {
        yield return TimeZone_Script.getTime();
        // DateTime.MinValue means no date was obtained, so turns stay unchanged. TimeSpan.Days
        // counts whole days, so a log from 23 hours ago gives 0 and no bonus, and the log only
        // moves forward when the bonus is paid.
        if (TimeZone_Script.current_date != DateTime.MinValue)
        {
            string date_old = Player_Pref_Script.getDateLog();
            if (date_old != string.Empty)
            {
                DateTime date_log = DateTime.Parse(date_old);

                TimeSpan sub = TimeZone_Script.current_date - date_log;
                if (sub.Days > 0)
                {
                    Player_Pref_Script.IncreaseLifeOfPlayer(5);
                    Player_Pref_Script.setDateLog(TimeZone_Script.current_date.ToString());
                }
            }
            else
            {
                Player_Pref_Script.setDateLog(TimeZone_Script.current_date.ToString());
                //set the heart player is 10 heart
                Player_Pref_Script.setLifeOfPlayer(10);
            }
        }
    }

    // Use this for initialization
    void Start()
    {
        Board_Dialog_Out_Turn.SetActive(false);
        Messenger_Dialog.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void NextChapter()
    {
        if (Right.Count > 0)
        {
            // The number changes before the popped book is activated, so code reading it when the
            // book is enabled sees the new chapter.
            setChapNumber(1);

            GameObject chap = Right.Pop() as GameObject;
            chap.SetActive(true);

            // The outgoing book is deactivated by OnComplete_Move once its 0.3 s move finishes.
            iTween.MoveTo(Current_Book, iTween.Hash("position", BookHiden.transform.position, "time", 0.3f, "easetype", iTween.EaseType.easeOutCirc, "oncomplete", "OnComplete_Move", "oncompletetarget", this.gameObject, "oncompleteparams", Current_Book));
            iTween.MoveTo(chap, iTween.Hash("position", positionShow, "time", 0.3f, "easetype", iTween.EaseType.easeOutCirc));

            Left.Push(Current_Book);
            Current_Book = chap;
            



        }
    }

    public void PreviousChapter()
    {
        if (Left.Count > 0)
        {
            setChapNumber(-1);
            GameObject chap = Left.Pop() as GameObject;
            chap.SetActive(true);

            iTween.MoveTo(Current_Book, iTween.Hash("position", positionHide, "time", 0.3f, "easetype", iTween.EaseType.easeOutCirc, "oncomplete", "OnComplete_Move", "oncompletetarget", this.gameObject, "oncompleteparams", Current_Book));
            iTween.MoveTo(chap, iTween.Hash("position", positionShow, "time", 0.3f, "easetype", iTween.EaseType.easeOutCirc));

            Right.Push(Current_Book);
            Current_Book = chap;
           
        }
    }

    void setChapNumber(int num)
    {
        // Number_Chapter must hold a plain integer, or int.Parse throws.
        int value = int.Parse(Number_Chapter.text.Trim());
        value += num;
        Number_Chapter.text = value.ToString();
    }

    public void Choose_Level(BaseEventData data)
    {
        int life = Player_Pref_Script.getLifeOfPlayer();
        if (life <= 0)
        {
            Board_Dialog_Out_Turn.SetActive(true);
        }
        else
        {
            // The level within the chapter is read from the selected object's text form: six
            // characters starting six after "Name", split on '_', last piece parsed. For chapter 3
            // the result is 2 × Chapter.LEVEL_IN_CHAPTER plus that number.
            string get_name = data.ToString();
            int first_index = get_name.IndexOf("Name");
            string name_object = get_name.Substring(first_index + 6, 6);

            string[] parse = name_object.Split('_');

            int number_of_level = int.Parse(parse[parse.Length - 1].ToString());


            int total_level = ((int.Parse(Number_Chapter.text.ToString()) - 1) * Chapter.LEVEL_IN_CHAPTER) + number_of_level;

            if (Allow_Unlock(total_level))
            {
                Player_Pref_Script.DiminishLifeOfPlayer(1);
                Scene_1_Manager.LEVEL_LOAD = total_level;
                LifeOfPlayer.GetComponent<LifeOfPlayer_Script>().setLife();
                StartCoroutine(Load_Scene_GamePlay());
            }
            else
            {
                Messenger_Dialog.SetActive(true);
                StartCoroutine(Hiden_Dialog());
            }
        }

    }

    IEnumerator Load_Scene_GamePlay()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync("Scene_1");
        Panel_Waiting.SetActive(true);
        while (!async.isDone)
        {
            yield return new WaitForSeconds(0.02f);
        }
        Panel_Waiting.SetActive(false);
    }

    IEnumerator Hiden_Dialog()
    {
        yield return new WaitForSeconds(0.5f);
        Messenger_Dialog.SetActive(false);
    }

    public bool Allow_Unlock(int level)
    {
        int level_unlock = Player_Pref_Script.getLevel();
        if (!isTest)
        {
            // Without isTest a level is allowed only up to the stored unlocked level: level 8 with
            // 8 unlocked passes, 9 does not.
            return level_unlock >= level ? true : false;

        }
        else
        {
            return true;
        }
    }

    IEnumerator Move_To_Level_Unlock()
    {
        int Level_Unlock = Player_Pref_Script.getLevel();
        // Rounds up: level 9 gives 9/4 = 2 plus 1 = chapter 3, so NextChapter runs twice, 0.3 s
        // apart to let each move finish. Levels 1 to 4 stay on chapter 1, and level 0 gives
        // chapter 0, also with no move.
        int Chapter = Level_Unlock / 4;
        if (Level_Unlock % 4 != 0)
        {
            Chapter++;
        }
        if (Chapter > 1)
        {
            int chap = 1;
            do
            {
                NextChapter();
                yield return new WaitForSeconds(0.3f);
                chap++;
            }
            while (chap < Chapter);
        }
        yield return new WaitForSeconds(0.3f);

    }

    public void OnComplete_Move(GameObject chapter)
    {
        chapter.SetActive(false);
    }


}
