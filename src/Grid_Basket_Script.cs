/*
 * Manages the row of basket slots. On each insert it checks that baskets remain, then centres the
 * slots that hold a basket. It releases the shared Control_Matrix_Script._LOCK_MOVE once every
 * basket has reached its slot, with each move reporting back through an iTween oncomplete callback
 * that counts finished moves. With no baskets left, a game-over board slides in, moves stay locked
 * and the finish scene loads after 2.5 s.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Grid_Basket_Script : MonoBehaviour
{

    /// <summary>
    /// Fixed slot transforms; a basket is a child of a slot, and a slot with no child is empty.
    /// </summary>
    public GameObject[] lstBasket;
    public GameObject Basket;
    public GameObject Bulletin_Board;

    [SerializeField]
    private Transform StartPos;
    [SerializeField]
    private Transform MainPanel;
    [SerializeField]
    private Transform Pos_Bulletin_Init;
    [SerializeField]
    private Transform Pos_Bulletin_Show;
    [SerializeField]
    private GameObject GridItem;

    /// <summary>
    /// Once set, later inserts do nothing; this class never clears it.
    /// </summary>
    private bool _game_over;

    public Text txtRemainBasket;
    public Text txtScore;
    public int CurrentBasket
    {
        get { return currentBasket; }
        set { currentBasket = value; }
    }

    public void descrease_CurrentBasket(int dec)
    {
        // Subtracts dec from the remaining basket count with no lower bound.
        currentBasket -= dec;
    }

    public Transform getTranformBastket(int x)
    {
        return this.lstBasket[x].transform;
    }

    // Use this for initialization
    void Start()
    {
        Application.targetFrameRate = 60;
        // The remaining count starts at one basket per board column.
        currentBasket = MySetting.CURRENT_LEVEL.Chapter_of_Level.Width;
    }

    // Update is called once per frame
    void Update()
    {

    }

    #region Insert Basket
    int countMove_Sort;
    int numSorted;
    int numInsert;
    int numInserted;
    public void Insert_And_Sort()
    {
        // The counters restart so this insert's callbacks count from zero.
        numInsert = 0; numInserted=0; countMove_Sort = 0; numSorted = 0;
        InsertBasket();
    }

    private int currentBasket;

    void InsertBasket()
    {
        if (currentBasket == 0 )
        {
            StartCoroutine(Action_GameOver("You Has No Basket \nGAME OVER"));
            return;
        }
        if (_game_over)
            return;
        
        Sort_Basket();
    }

    public void On_CompleteMove_Insert(Hashtable tblData)
    {
        Transform parentBasket = tblData["parent"] as Transform;
        GameObject basketMove = tblData["basket"] as GameObject;
        basketMove.transform.SetParent(parentBasket);
        numInserted++;
        // Sorting waits until every inserted basket has been reparented to its slot.
        if (numInserted >= numInsert)
        {
            Sort_Basket();
        }
    }

    void Sort_Basket()
    {
        countMove_Sort = 0;
        ArrayList lstBasketMove = new ArrayList();
        for (int i = 0; i < lstBasket.Length; i++)
        {
            if (lstBasket[i].transform.childCount > 0)
            {
                countMove_Sort++;
                lstBasketMove.Add(lstBasket[i].transform.GetChild(0).gameObject);
            }
        }
        // A full or empty row needs no move, so the lock is released at once.
        if (countMove_Sort > 0 && countMove_Sort < lstBasket.Length)
        {
            // Centres the baskets: with 7 slots and 3 baskets, pos starts at (7 - 3) / 2 = 2 and
            // fills slots 2 to 4; with 6 slots, 3 baskets start at slot 1.
            int pos = (lstBasket.Length - countMove_Sort) / 2;
            for (int i = 0; i < countMove_Sort; i++)
            {
                GameObject basket = (GameObject)lstBasketMove[i];
                MoveBasket(basket, pos);
                pos++;
            }
        }
        else
        {
            _UnlockMove();
        }
    }

    void MoveBasket(GameObject basket, int pos)
    {
        Transform parentBasket = this.lstBasket[pos].transform;
        // A basket already in its slot counts as finished at once, so numSorted still reaches
        // countMove_Sort.
        if (basket.transform.parent != parentBasket)
        {
            iTween.MoveTo(basket, iTween.Hash(
                   "position", parentBasket.transform.position,
                   "time", .4f,
                   "easetype", iTween.EaseType.linear,
                   "oncomplete", "OnComplete_Move_Sort",
                   "oncompletetarget", this.gameObject
                   ));
            // The basket is reparented straight away, while the tween moves it to the slot's
            // position over 0.4 s and then calls OnComplete_Move_Sort on this object.
            basket.transform.SetParent(parentBasket);
        }
        else
        {
            OnComplete_Move_Sort();
        }

    }

    public void OnComplete_Move_Sort()
    {
        numSorted++;
        // Only the last finished move unlocks the board, and numSorted is reset for the next sort.
        if (numSorted >= countMove_Sort)
        {
            _UnlockMove();
            numSorted = 0;
        }
    }

    void _UnlockMove()
    {
        Control_Matrix_Script._LOCK_MOVE = false;
    }

    #endregion

    #region game over
    public IEnumerator Action_GameOver(string notifi)
    {
        Params.FINISH_STATUS = false;
        _game_over = true;
        // Moves stay locked from here until the scene changes.
        Control_Matrix_Script._LOCK_MOVE = true;

        GameObject bulletin = Instantiate(Bulletin_Board, Pos_Bulletin_Init.position, Quaternion.identity, MainPanel.transform) as GameObject;
        Text txtMesseger = bulletin.GetComponentInChildren<Text>();
        iTween.MoveTo(bulletin, iTween.Hash(
            "position", Pos_Bulletin_Show.position,
            "time", .5f,
            "easetype", iTween.EaseType.linear
            ));
        txtMesseger.text = notifi;

        // The message stays up for 2.5 s, which covers the 0.5 s slide, before the finish scene
        // loads.
        yield return new WaitForSeconds(2.5f);
        SceneManager.LoadScene("Scene_Finish");
    }
    #endregion
}
