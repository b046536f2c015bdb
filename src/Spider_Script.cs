using System.Collections;
using UnityEngine;

public class Spider_Script : MonoBehaviour {

    public delegate void Add_Wel();
    public GameObject _Wel;
    public int heath;

    /// <summary>
    /// A flying berry that touches the spider lowers its heath (never below zero), loses its
    /// collider and bounces before moving on, as with the ladybird.
    /// </summary>
    public void OnTriggerEnter2D(Collider2D target)
    {
        if(target.gameObject.tag == "BerryItem")
        {
            GameObject berry = target.gameObject;
            iTween.Pause(berry);
            if(heath > 0)
            {
                heath--;
            }
            // Run on the berry, so the bounce ends even if the spider is destroyed meanwhile.
            berry.GetComponent<Berry_Script>().StartCoroutine(Action_Ping_Pong(berry));
            Destroy(berry.GetComponent<CircleCollider2D>());
        }
    }

    IEnumerator Action_Ping_Pong(GameObject item)
    {
        // Two bounces of 0.2, raised 0.1 every 0.02 seconds.
        for (int step = 0; step < 4; step++)
        {
            Vector3 pos = item.transform.position;
            pos.y += .1f;
            item.transform.position = pos;
            yield return new WaitForSeconds(.02f);
        }
        iTween.Resume(item);
    }

    /// <summary>
    /// Moves one cell to a random neighbouring berry that carries nothing and whose slot is not
    /// locked, and leaves a web on the berry it left. Stays when no neighbour is free.
    /// </summary>
    public void Move()
    {
        GameObject _Slot = this.gameObject.transform.parent.parent.gameObject;
        GameObject _Berry = this.gameObject.transform.parent.gameObject;
        int x = _Slot.GetComponent<Slot_Script>().getX;
        int y = _Slot.GetComponent<Slot_Script>().getY;

        // Left, right, up, down
        int[,] neighbour = { { x, y - 1 }, { x, y + 1 }, { x - 1, y }, { x + 1, y } };
        ArrayList lst_Free = new ArrayList();
        for (int i = 0; i < 4; i++)
        {
            Slot_Script slot = Get_Free_Slot(neighbour[i, 0], neighbour[i, 1]);
            if (slot != null)
            {
                lst_Free.Add(slot);
            }
        }
        if (lst_Free.Count == 0)
        {
            return;
        }

        Slot_Script _Slot_Move = lst_Free[Random.Range(0, lst_Free.Count)] as Slot_Script;
        GameObject _Berry_Move = _Slot_Move.transform.GetChild(0).gameObject;
        iTween.MoveTo(this.gameObject, iTween.Hash(
            "position", _Slot_Move.transform.position,
            "time", 0.5f,
            "easetype", iTween.EaseType.linear
            ));
        // Ownership moves at once, as for the ladybird.
        this.gameObject.transform.SetParent(_Berry_Move.transform);
        _Slot_Move.IsLock = true;
        _Slot.GetComponent<Slot_Script>().IsLock = false;
        _Berry_Move.GetComponent<Berry_Script>().myChild = this.gameObject;

        // The web stays on the berry left behind and counts one more for the chapter.
        GameObject wel = Instantiate(_Wel, _Slot.transform.position, Quaternion.identity, _Berry.transform) as GameObject;
        wel.tag = "Wel";
        wel.GetComponent<Animator>().SetTrigger("isWait");
        _Berry.GetComponent<Berry_Script>().myChild = wel;
        if (Action_Add_Wel != null)
        {
            Action_Add_Wel();
        }
    }

    /// <summary>
    /// The slot at (x, y) when it is on the board, not locked and holds a berry with no child;
    /// otherwise null.
    /// </summary>
    Slot_Script Get_Free_Slot(int x, int y)
    {
        if (x < 0 || y < 0 || x >= Params.MATRIX_BERRY.GetLength(0) || y >= Params.MATRIX_BERRY.GetLength(1))
        {
            return null;
        }
        Slot_Script slot = Params.MATRIX_BERRY[x, y];
        if (slot == null || slot.IsLock || slot.transform.childCount == 0)
        {
            return null;
        }
        GameObject berry = slot.transform.GetChild(0).gameObject;
        if (berry.tag != "BerryItem" || berry.GetComponent<Berry_Script>() == null || berry.GetComponent<Berry_Script>().myChild != null)
        {
            return null;
        }
        return slot;
    }

    public void OnComplete_MoveDestroy()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Set by the chapter (Chap_18, Chap_19) to count each new web.
    /// </summary>
    public static Add_Wel Action_Add_Wel;
}
