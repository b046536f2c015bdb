/*
 * Counts a bomb's timer down one step per DownTime call once woken, updating its label and
 * switching animation as time runs out.
 */
using UnityEngine;
using UnityEngine.UI;

public class Boom_Item_Script : MonoBehaviour
{
    [SerializeField]
    Text txtTimeDown;

    int _Time;
    int _MaxTime;

    bool _Sleep;

    Animator _Anim;
    public int Time
    {
        get
        {
            return this._Time;
        }
        set
        {
            // Setting Time also resets the maximum that Change_Anim measures against.
            this._Time = value;
            this.txtTimeDown.text = this._Time.ToString();

            this._MaxTime = value;
        }
    }

    public bool Sleep
    {
        get
        {
            return this._Sleep;
        }
        set
        {
            this._Sleep = value;
        }
    }


    void Awake()
    {
        this.Sleep = true;
        this._Anim = this.GetComponent<Animator>();
    }
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Wake_Up()
    {
        this.Sleep = false;
    }

    public void DownTime()
    {
        // Does nothing while asleep, which is the state from Awake until Wake_Up.
        if (_Time > 0 && !_Sleep)
        {
            this._Time--;
            this.txtTimeDown.text = this._Time.ToString();
            Change_Anim();
        }
    }

    void Change_Anim()
    {
        if (_Time < _MaxTime)
        {
            _Sleep = false;
            // Integer halving: with a maximum of 5, times 4 and 3 trigger WakeUp, and 2, 1 and 0
            // trigger Time_Out.
            if (_Time > _MaxTime / 2)
            {

                _Anim.SetTrigger("WakeUp");
            }
            else
            {
                _Anim.SetTrigger("Time_Out");
            }
        }
    }
}
