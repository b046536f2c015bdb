/*
 * Toggles a berry character between two sprites on its first child and remembers which is shown;
 * Status returns true after Action_Unline and false after Change_Normal.
 */
using UnityEngine;

public class Char_Berry_Script : MonoBehaviour 
{
    public Sprite Unline;
    public Sprite Normal;

    bool _status;
    public void Action_Unline()
    {

        GameObject Child = this.gameObject.transform.GetChild(0).gameObject;
        Child.GetComponent<SpriteRenderer>().sprite = Unline;
        this._status = true;
    }

    public void Change_Normal()
    {
        GameObject Child = this.gameObject.transform.GetChild(0).gameObject;
        Child.GetComponent<SpriteRenderer>().sprite = Normal;
        this._status = false;

    }

    public bool Status()
    {
        return this._status;
    }
}
