/*
 * Runs a box-filling level: the level's special positions are read in groups of four, and each
 * group is drawn as one box whose four cells get the four corner sprites. After each board check,
 * any berry with ID 1 sitting on a box cell gets a certificate and its slot is locked, and tbl_Box
 * counts these per box. A box that reaches four is closed with an animated lid, its cells are
 * emptied and dropped from the position table, and the win counter rises. Removal from tbl_Box
 * waits for a short coroutine, which then re-sorts the board.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Chap_12 : Control_Matrix_Script {

	public Sprite Box_1;
	public Sprite Box_2;
	public Sprite Box_3;
	public Sprite Box_4;
	public Sprite _tile1;
	public Sprite _tile2;
	public GameObject Certificate_Berry;
	public GameObject Box_Full;

	/// <summary>
	/// Number of boxes closed so far; Check_Finish_Level compares it with the level's win
	/// condition.
	/// </summary>
	private int _Count_Finish;
	/// <summary>
	/// Position index to a Hashtable with int "X" and "Y". Entries are removed once their box
	/// closes, so later passes skip those cells.
	/// </summary>
	private Hashtable tbl_Position_Special;
	/// <summary>
	/// Box index to the count of certified berries in that box, from 0 up to Capacity_Box.
	/// </summary>
	private  Hashtable tbl_Box;

	private int ID_Special = 1;
	private int Capacity_Box = 4; //Maximum item of every box


	public void OnLevelWasLoaded(int level){
		base.OnLevelWasLoaded (level);
		base.InitBoard_Mission ();

		tbl_Position_Special = new Hashtable ();
		tbl_Box = new Hashtable ();
		Init_Special ();
	}

	public override void Init_Special(){
		//Create boxs and Save position them
		tbl_Position_Special = MySetting.CURRENT_LEVEL.Table_Postion_Special();
		for (int i = 0; i < tbl_Position_Special.Count; i++) {
			// Four consecutive positions share one box, e.g. position 9 lands in box 2 (9 / 4).
			int boxIndex = i / Capacity_Box;
			Hashtable tbl = (Hashtable)tbl_Position_Special [i];
			int x = (int)tbl ["X"];
			int y = (int)tbl ["Y"];

			Init_Box (x, y, i);

			// Only the first cell of a box adds its zero count; the other three find the key
			// already present.
			if (!tbl_Box.ContainsKey (boxIndex)) {
				tbl_Box.Add(boxIndex, 0);
			}
		}
	}

	public override void Action_End_Check_Again ()
	{
		//Update Box of TBL
		foreach (DictionaryEntry item in tbl_Position_Special) {
			int key = (int)item.Key;
			int boxIndex = key / Capacity_Box;
			Hashtable tbl = (Hashtable)item.Value;
			int x = (int)tbl ["X"];
			int y = (int)tbl ["Y"];

			// The slot's first child is the berry currently on it.
			GameObject berry = Params.MATRIX_BERRY [x, y].transform.GetChild(0).gameObject;
			// The isCertificate flag keeps a berry from being counted again on later checks.
			if(berry.GetComponent<Berry_Script>().ID == ID_Special && !berry.GetComponent<Berry_Script>().isCertificate)
			{
				berry.GetComponent<Berry_Script>().isCertificate = true;
				GameObject item_certificate = Instantiate(Certificate_Berry, berry.transform.position, Quaternion.identity,berry.transform) as GameObject;
				// Locking the slot holds the certified berry in place until its box closes.
				Params.MATRIX_BERRY[x, y].IsLock = true;
				var count = (int)tbl_Box[(int)boxIndex];
				tbl_Box[boxIndex] = count + 1;
			}
		}

		//Close every box that is full
		var _boxRemoved = false;
		ArrayList key_box_removed = new ArrayList();//When end loop 's current, it will remove elemen from tbl_Box
		foreach (DictionaryEntry box in tbl_Box) {
			int num = (int)box.Value;
			if(num >= Capacity_Box)
			{
				Action_Box_Full((int)box.Key);
				_Count_Finish++;
				_boxRemoved = true;
				key_box_removed.Add(box.Key);
			}
		}
		// When a box closed, SortAgain in the coroutine takes the place of the base continuation.
		if(_boxRemoved)
			StartCoroutine( Remove_Item_tblBox(key_box_removed));
		else
			base.Action_End_Check_Again ();
	}

	public override bool Check_Finish_Level(){
		int Condition_Win = int.Parse (MySetting.CURRENT_LEVEL.Condition_Win.Trim());
		if (_Count_Finish >= Condition_Win) {
			return true;	
		}
		return false;
	}

	private void Action_Box_Full(int index){
		Disminish_Condition ();
		// Box 2 covers positions 8 to 11: fr is 8 and to is 12.
		int fr = index * Capacity_Box;
		int to = fr + Capacity_Box;

		// The lid is placed on the box's first cell, so that entry must still be present here; it
		// is removed only in the loop below.
		Hashtable tbl = (Hashtable)tbl_Position_Special [fr];
		int x = (int)tbl ["X"];
		int y = (int)tbl ["Y"];
		GameObject Slot = Instantiate (Box_Full, Params.MATRIX_BERRY [x, y].transform.position, Quaternion.identity) as GameObject;
		Slot.GetComponent<Animator> ().SetTrigger ("is_Closing");
		Slot.GetComponent<Animator> ().SetTrigger ("is_Closed");
		Vector3 Local = Slot.transform.position;
		Local.x -= 0.1f;
		Slot.transform.position = Local;

		// Each cell is unlocked and marked empty so it can refill, its berry is destroyed, and its
		// position leaves the table.
		for (; fr < to; fr++) {
			tbl = (Hashtable)tbl_Position_Special [fr];
			x = (int)tbl ["X"];
			y = (int)tbl ["Y"];
			Params.MATRIX_BERRY [x, y].IsLock = false;
			Params.MATRIX_BERRY [x, y].IsEmpty = true;

			Destroy (Params.MATRIX_BERRY [x, y].transform.GetChild (0).gameObject);
			Change_background_Slot (x, y);
			tbl_Position_Special.Remove (fr);
		}
	}

	private void Change_background_Slot(int x, int y){
		GameObject Current_Node = Params.MATRIX_BERRY [x, y].gameObject;
		// The tile follows the neighbour at x - 1: a "Slot_1" neighbour gives _tile2, and anything
		// else gives _tile1.
		GameObject Forght_Node = Params.MATRIX_BERRY [x - 1, y].gameObject;

		if (Forght_Node.tag != null && Forght_Node.tag == "Slot_1")
			Current_Node.GetComponent<Image> ().sprite = _tile2;
		else
			Current_Node.GetComponent<Image> ().sprite = _tile1;
	}

	IEnumerator Remove_Item_tblBox(ArrayList key_box_removed){
		foreach (int key in key_box_removed)
		{
			tbl_Box.Remove(key);
		}
		// Destroy in Unity takes effect at the end of the frame, so the wait lets the cleared
		// cells settle before SortAgain runs.
		yield return new WaitForSeconds (0.02f);
		SortAgain ();
	}

	private void Disminish_Condition(){
		// The counter shown in txtCondition drops by one per closed box and never goes below zero;
		// non-numeric text makes int.Parse throw.
		int Condtion = int.Parse (txtCondition.text.Trim ());
		if (Condtion > 0) {
			txtCondition.text = (Condtion - 1) + string.Empty;
		}
	}

	private void Init_Box(int x, int y, int index){
		GameObject Node = Params.MATRIX_BERRY [x, y].gameObject;
		Sprite sprite = Box_1;
		// index % 4 gives the cell's place in its box, so positions 0 to 3 of every box get Box_1
		// to Box_4 in order.
		if (index % 4 == 1) {
			sprite = Box_2;
		} else if (index % 4 == 2) {
			sprite = Box_3;
		} else if (index % 4 == 3) {
			sprite = Box_4;
		}
		Node.GetComponent<Image> ().sprite = sprite;
	}

}
