/*
 * Drives one berry tile's image and overlays: its level picks one of three sprites, and worm,
 * dirt, snow and ice prefabs are spawned as children on request. Ice replaces any snow, and
 * reaching the top level changes id.
 */
using UnityEngine;
using UnityEngine.UI;

public class Berry_Script : MonoBehaviour 
{
    #region Define of Data Level::
    [SerializeField]
    int id;


    [SerializeField]
    private Sprite sprite_default;
    [SerializeField]
    private Sprite sprite_L1;
    [SerializeField]
    private Sprite sprite_L2;
    [SerializeField]
    private Sprite sprite_L3;

    [SerializeField]
    Sprite sprite_Berry_Worm;

    [SerializeField]
    GameObject _Worm;
    [SerializeField]
    GameObject _Dirty;
    [SerializeField]
    GameObject _Snow;
    [SerializeField]
    GameObject _Ice;


    public GameObject myWorm;
    public GameObject myDirty;
    public GameObject myBuds;
    public GameObject mySnow;
    public GameObject myIce;
    public GameObject Mayonaise_object;

    public GameObject myChild;

    int _Level;

    /// <summary>
    /// Highest level; reaching it through Level_Up sets id to 7, through the Level setter sets id
    /// to -1.
    /// </summary>
    int Max_Level = 3;

    public bool isCertificate;

    public Mayonaise_Status my_Mayonaise;


    public int ID
    {
        get
        {
            return id;
        }
        set
        {
            id = value;
        }
    }

    public int Level
    {
        get
        {
            return _Level;
        }
        set
        {
            _Level = value;
            // Only the setter path assigns -1 here, and it does not call Change_Sprite, so the
            // image keeps its old sprite.
            if (value == Max_Level)
            {
                id = -1;
            }
        }
    }

    

    public bool isSnow;
    public bool isIce;

    #endregion

    // Use this for initialization
    void Awake () 
    {
        mySnow = null;
    }

    void Start ()
    {
    }
	
	// Update is called once per frame
	void Update () {
	
	}

    /// <summary>
    /// Clamps the requested level to Max_Level: Level_Up(5) stores level 3 and id 7, exactly as
    /// Level_Up(3) does; Level_Up(2) stores 2 and keeps id.
    /// </summary>
    public void Level_Up(int _up)
    {
        if (_up <= Max_Level)
        {
            _Level = _up;
            if (_up == Max_Level)
                id = 7;
        }
        else
        {
            _Level = Max_Level;
            id = 7;
        }
        Change_Sprite();
    }

    void Change_Sprite()
    {
        // Levels other than 1, 2 or 3 leave the current sprite in place.
        switch (_Level)
        {
            case 1:
                this.gameObject.GetComponent<Image>().sprite = sprite_L1;
                break;
            case 2:
                this.gameObject.GetComponent<Image>().sprite = sprite_L2;
                break;
            case 3:
                this.gameObject.GetComponent<Image>().sprite = sprite_L3;
                break;
        }
    }

    public void InitWorm()
    {
        if(_Worm != null)
        {
            this.gameObject.GetComponent<Image>().sprite = sprite_Berry_Worm;
            // The worm is parented to the berry so it moves and is destroyed with it, then lifted
            // 0.1 world units above the berry's centre.
            myWorm = Instantiate(_Worm, this.gameObject.transform.position, Quaternion.identity, this.gameObject.transform) as GameObject;
            Vector3 pos = myWorm.transform.position;
            pos.y += 0.1f;
            myWorm.transform.position = pos;
        }
    }


    public void InitDirty()
    {
        if (_Dirty != null)
        {
            myDirty = Instantiate(_Dirty, this.gameObject.transform.position, Quaternion.identity, this.gameObject.transform) as GameObject;
        }
    }

    public void Clear_Dirty()
    {
        Destroy(myDirty);
    }

    public void InitSnow()
    {
        if (_Snow != null)
        {
            mySnow = Instantiate(_Snow, this.gameObject.transform.position, Quaternion.identity, this.gameObject.transform) as GameObject;
            isSnow = true;           
        }
    }


    /// <summary>
    /// Returns true only when this call created the ice; a second call finds myIce set and returns
    /// false, though any snow is still removed first.
    /// </summary>
    public bool InitIce()
    {
        if (mySnow != null)
        {
            Destroy(mySnow);
            isSnow = false;
        }

        if (_Ice != null && myIce == null)
        {
            myIce = Instantiate(_Ice, this.gameObject.transform.position, Quaternion.identity, this.gameObject.transform) as GameObject;
            isIce = true;
            return true;
        }
        return false;
    }
    /// <summary>
    /// myBuds must be assigned, as it is used without a null check.
    /// </summary>
    public void Show_Buds()
    {
        myBuds.SetActive(true);
    }



}
