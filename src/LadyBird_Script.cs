/*
 * Controls a ladybird riding a berry. It is a child of a berry, which is child 0 of a slot, and
 * while it rides, the berry's myChild points to it and the slot is locked. Move_Next hops it two
 * cells in a random direction onto a free berry, turning it to face the move and storing the
 * heading. Born_LadyBird spawns a random ladybird in the neighbouring cell opposite that heading
 * and hands it to the static Action_Add_LadyBird delegate. Berries tagged "BerryItem" that enter
 * its trigger are paused and bounced, and each hit costs it one heath.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LadyBird_Script : MonoBehaviour {

    /// <summary>
    /// Callback type that receives each newly born ladybird.
    /// </summary>
    public delegate void Add_LadyBird(GameObject _ladyBird);
    public GameObject _LadyBird_1;
    public GameObject _LadyBird_2;
    public GameObject _LadyBird_3;
    /// <summary>
    /// Hit points, lost one per berry hit and never taken below 0.
    /// </summary>
    public int heath;
    
    #region Qua trinh di chuyen
    /// <summary>
    /// Last turn angle set by Rotation; Born_LadyBird reads it to choose the neighbour cell, and it
    /// is 0 before any move.
    /// </summary>
    private int angle_Move;
    // Use this for initialization
    void Start () {

    }
	
	// Update is called once per frame
	void Update () {
		
	}

    public void OnTriggerEnter2D(Collider2D target)
    {
        if(target.gameObject.tag == "BerryItem")
        {
            GameObject berry = target.gameObject;
            // The berry's tween is paused for the bounce and resumed at the end of
            // Action_Ping_Pong.
            iTween.Pause(berry);
            if(heath > 0)
            {
                heath--;
            }
            StartCoroutine(Action_Ping_Pong(berry));
            // Removing the berry's collider stops that berry from triggering again.
            Destroy(berry.GetComponent<CircleCollider2D>());
        }
    }

    IEnumerator Action_Ping_Pong(GameObject item)
    {
        int loop = 0;
        float max_y = 0;

        // Each step raises the berry 0.1 every 0.02 s, and max_y reaching 0.2 ends a pass, so two
        // passes lift it 0.4 in four steps.
        while(loop < 2)
        {
            Vector3 pos = item.transform.position;
            pos.y += .1f;
            item.transform.position = pos;
            max_y += .1f;
            if(max_y == .2f)
            {
                loop++;
                max_y = 0;
            }
            yield return new WaitForSeconds(.02f);
        }
        iTween.Resume(item);
    }

    public IEnumerator Move_Next()
    {
        // The ladybird's parent is the berry, and the berry's parent is the slot.
        GameObject _Slot = this.gameObject.transform.parent.parent.gameObject;
        GameObject _Berry = _Slot.transform.GetChild(0).gameObject;
        int x = _Slot.GetComponent<Slot_Script>().getX;
        int y = _Slot.GetComponent<Slot_Script>().getY;
        int xMove = x;
        int yMove = y;
        int direc = Random.Range(0, 4);
        // Each case jumps two cells and turns back near an edge: x = 1 with direction 0 goes to 3,
        // x = 2 goes to 0 and is raised to 1, and x = 7 with direction 1 goes to 5.
        switch (direc)
        {
            case 0:
                if (xMove <= 1)
                {
                    xMove += 2;
                }
                else
                {
                    xMove -= 2;
                    if (xMove < 1) xMove = 1;
                }
                break;
            case 1:
                if (xMove >= 7)
                {
                    xMove -= 2;
                }
                else
                {
                    xMove += 2;
                }
                break;
            case 2:
                if (yMove <= 1)
                {
                    yMove += 2;
                }
                else
                {
                    yMove -= 2;
                }
                break;
            case 3:
                if (yMove >= 7)
                {
                    yMove -= 2;
                }
                else
                {
                    yMove += 2;
                }
                break;
        }

        GameObject _Slot_Move = Params.MATRIX_BERRY[xMove, yMove].gameObject;
        GameObject _Berry_Move = _Slot_Move.transform.GetChild(0).gameObject;
        // It moves only onto a berry with no rider; otherwise this call does nothing.
        if (_Berry_Move.GetComponent<Berry_Script>().myChild == null)
        {
            Rotation(x, y, xMove, yMove);
            yield return new WaitForSeconds(.06f);
            iTween.MoveTo(this.gameObject, iTween.Hash(
                "position", _Slot_Move.transform.position,
                "time", 1f,
                "easetype", iTween.EaseType.linear,
                "oncomplete", "OnComplete_Move"
                ));
            // The references are moved after the tween starts: the target slot is locked and the
            // old one released, and myChild passes from the old berry to the new one.
            this.gameObject.transform.SetParent(_Berry_Move.transform);
            _Slot_Move.GetComponent<Slot_Script>().IsLock = true;
            _Slot.GetComponent<Slot_Script>().IsLock = false;
            _Berry.GetComponent<Berry_Script>().myChild = null;
            _Berry_Move.GetComponent<Berry_Script>().myChild = this.gameObject;
        }
    }

    public void Fly(int x, int y)
    {
        GameObject _Slot = Params.MATRIX_BERRY[x, y].gameObject;
        GameObject _Berry = _Slot.transform.GetChild(0).gameObject;
        iTween.MoveTo(this.gameObject, iTween.Hash(
                "position", _Slot.transform.position,
                "time", 0.9f,
                "easetype", iTween.EaseType.linear,
                "oncomplete", "OnComplete_Fly"
                ));
        // Fly attaches the ladybird to the berry at (x, y) the same way Move_Next does, and
        // OnComplete_Fly handles the landing.
        _Berry.GetComponent<Berry_Script>().myChild = this.gameObject;
        this.gameObject.transform.SetParent(_Berry.transform);
        _Slot.GetComponent<Slot_Script>().IsLock = true;
    }

    public void OnComplete_Fly()
    {
        this.gameObject.GetComponent<Animator>().SetBool("isFly", false);
    }

    public void OnComplete_Move()
    {
        this.gameObject.GetComponent<Animator>().SetBool("isBorn", true);
    }

    #region Process Rotate
    void Rotation(int xStart, int yStart, int xEnd, int yEnd)
    {
        float angle = 0;
        // The angle encodes the move: along y, a falling y gives 90 and a rising y gives -90;
        // along x, a falling x gives -360 and a rising x gives -180. The same cell gives -90 on
        // row 0 and 90 otherwise.
        if (xStart == xEnd)
        {
            if (yStart == yEnd)
            {
                if (yStart == 0)
                {
                    angle = -90;
                }
                else
                {
                    angle = 90;
                }
            }
            else if (yStart > yEnd)
            {
                angle = 90;
            }
            else
            {
                angle = -90;
            }
        }
        else if (xStart > xEnd)
        {
            angle = -360;
        }
        else
        {
            angle = -180;
        }
        // Born_LadyBird maps these values back to a neighbour cell.
        angle_Move = (int)angle;
        iTween.RotateTo(this.gameObject, iTween.Hash(
            "z", angle,
            "time", 0.05f
            ));
    }

    /// <summary>
    /// Spawns a random ladybird in the cell next to this one along the last heading, but only if
    /// that cell holds a free berry.
    /// </summary>
    public void Born_LadyBird()
    {
        this.gameObject.GetComponent<Animator>().SetBool("isBorn", false);
        GameObject _Slot = this.gameObject.transform.parent.parent.gameObject;
        
        int x = _Slot.GetComponent<Slot_Script>().getX;
        int y = _Slot.GetComponent<Slot_Script>().getY;
        // After Move_Next this steps opposite the move: a hop from y 5 to y 3 stores 90, so from y
        // 3 the new cell is y 4, the cell passed over; a heading of 0 uses x + 1.
        switch (angle_Move)
        {
            case -90:
                y--; break;
            case 90:
                y++; break;
            case -180:
                x--; break;
            case -360:
                x++; break;
            default:
                x++; break;
        }
        // The cell may be empty while its berry falls or flies to a basket; then none is born.
        GameObject _Berry = Params.MATRIX_BERRY[x, y].transform.childCount > 0 ? Params.MATRIX_BERRY[x, y].transform.GetChild(0).gameObject : null;
        if (_Berry != null && _Berry.GetComponent<Berry_Script>().myChild == null)
        {
            // Random.Range with int bounds excludes the maximum, so 0 to 2 picks one of the three
            // prefabs.
            int ladyBird = Random.Range(0, 3);
            Vector3 position = Params.MATRIX_BERRY[x, y].transform.position;
            GameObject _LadyBirdBorn;
            switch (ladyBird)
            {
                case 0:
                    _LadyBirdBorn = Instantiate(_LadyBird_1, position, Quaternion.identity, _Berry.transform) as GameObject;
                    break;
                case 1:
                    _LadyBirdBorn = Instantiate(_LadyBird_2, position, Quaternion.identity, _Berry.transform) as GameObject;
                    break;
                case 2:
                    _LadyBirdBorn = Instantiate(_LadyBird_3, position, Quaternion.identity, _Berry.transform) as GameObject;
                    break;
                default:
                    _LadyBirdBorn = Instantiate(_LadyBird_1, position, Quaternion.identity, _Berry.transform) as GameObject;
                    break;
            }
            _LadyBirdBorn.GetComponent<Animator>().SetTrigger("isInit");
            _LadyBirdBorn.GetComponent<Animator>().SetBool("isWait", true);
            _Berry.GetComponent<Berry_Script>().myChild = _LadyBirdBorn;
            Params.MATRIX_BERRY[x, y].IsLock = true;
            // Action_Add_LadyBird is invoked without a null check, so a handler must be assigned
            // before any birth.
            Action_Add_LadyBird(_LadyBirdBorn);
        }
        // The ladybird is turned back to -360 whether or not a ladybird was born.
        iTween.RotateTo(this.gameObject, iTween.Hash(
            "z", -360f,
            "time", .05f
            ));
    }

    public void OnComplete_MoveDestroy()
    {
        Destroy(this.gameObject);
    }
    #endregion
    #endregion
    /// <summary>
    /// Static, so one handler is shared by every ladybird.
    /// </summary>
    public static Add_LadyBird Action_Add_LadyBird;
}
