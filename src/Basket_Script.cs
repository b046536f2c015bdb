/*
 * Keeps a basket's remaining capacity and shows it in a UI text. On each level load it takes the
 * chapter's capacity, or Max_Capacity when the chapter gives -1.
 */
using UnityEngine;
using UnityEngine.UI;


public class Basket_Script : MonoBehaviour
{
    int _Capacity;
    public static int Max_Capacity = 6;

    public int Capacity
    {
        get
        {
            return _Capacity;
        }
        set
        {
            this._Capacity = value;
        }
    }


    public Text txtCapacity;

    /// <summary>
    /// Subtracts dec and clamps at zero, so capacity 2 minus 5 shows 0; the Capacity setter itself
    /// never refreshes the label.
    /// </summary>
    public void Decrease_Capacity(int dec)
    {
        _Capacity -= dec;
        if (_Capacity < 0)
            _Capacity = 0;
        txtCapacity.text = Capacity.ToString();
    }

    // Use this for initialization
    void Awake() {

    }
    void Start ()
    {
        txtCapacity.text = Capacity.ToString ();
    }
	
	// Update is called once per frame
	void Update () {}

    public void OnLevelWasLoaded(int level)
    {
        #region Load Data Of Basket. It's Capacity
        if (MySetting.CURRENT_LEVEL.Chapter_of_Level.Basket_Capacity != -1)
            _Capacity = MySetting.CURRENT_LEVEL.Chapter_of_Level.Basket_Capacity;
        else
            _Capacity = Max_Capacity;

        #endregion
    }
}
