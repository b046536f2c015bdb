/*
 * Runs a snail level: the special positions come in pairs, with the first cell of each pair
 * replaced by a snail and the second giving the direction it faces and first crawls to. Half a
 * second after start, the snails crawl to those cells. Each board check relocks every snail cell,
 * and every third check in which no snail arrives makes all snails crawl one step. Snails that
 * reach the bottom row count toward the win, fly to the condition board and are destroyed, and the
 * board is then re-sorted.
 */
using UnityEngine;
using System.Collections;

public class Chap_15 : Control_Matrix_Script {

	public GameObject _Snail;

	private Hashtable tbl_Position_Special;
	/// <summary>
	/// Snails still on the board, in the order they were created.
	/// </summary>
	private ArrayList lst_Snail;
	/// <summary>
	/// Checks since the last crawl; reset to 0 when it reaches 3.
	/// </summary>
	private int _Count_Crawl;

	private int _Count_Finish;

	public void OnLevelWasLoaded(int level){
		base.OnLevelWasLoaded (level);
		base.InitBoard_Mission ();

		lst_Snail = new ArrayList ();
		Init_Special ();
	}

	public void Start(){
		// Move_Snail_First is called by name after 0.5 seconds.
		Invoke ("Move_Snail_First", .5f);
	}
	private void Move_Snail_First(){
		int count = 0;
		// Odd indexes are the targets, and count keeps the i-th pair aligned with the i-th snail
		// in lst_Snail, e.g. index 3 goes to snail 1.
		for (int i = 1; i < tbl_Position_Special.Count; i+=2) {
			Hashtable tbl = tbl_Position_Special [i] as Hashtable;
			int x = (int)tbl ["X"];
			int y = (int)tbl ["Y"];
			GameObject item = (GameObject)lst_Snail [count];
			StartCoroutine(item.GetComponent<Snail_Script> ().Crawl (x, y));
			count++;
		}
	}

	public override void Init_Special(){
		tbl_Position_Special = MySetting.CURRENT_LEVEL.Table_Postion_Special ();
		// Even indexes are snail cells; Init_Snail reads index + 1, so the table must hold whole
		// pairs.
		for (int i = 0; i < tbl_Position_Special.Count; i += 2) { 
			Init_Snail (i);
		}

	}
		
	public override void Action_Begin_Check_Again (){
		for (int i = 0; i < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; i++) {
			for (int j = 0; j < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; j++) {
				GameObject node = Params.MATRIX_BERRY [i, j].transform.GetChild (0).gameObject;
				// Any child not tagged BerryItem is treated as a snail and must carry
				// Snail_Script.
				if (node.tag != null && node.tag == "BerryItem") { 
					Params.MATRIX_BERRY [i, j].IsLock = false;
				}else{
					node.GetComponent<Snail_Script> ().Init (i, j);
					Params.MATRIX_BERRY [i, j].IsLock = true;

					//If Snail on last Line, We Rotataion it
					if (i == MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - 2 && node.GetComponent<Snail_Script> ().My_Angle == -180) {
						node.GetComponent<Snail_Script> ().Rotation ();
					}
				}
			}
		}
	}

	public override void Action_End_Check_Again (){
		bool CheckWin = false;
		for (int i = 0; i < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; i++) {
			GameObject node = Params.MATRIX_BERRY [MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - 1, i].transform.GetChild (0).gameObject;
			if (node.tag != null && node.tag == "Snail") {
				// The freed cell is marked empty so the board can refill it.
				Params.MATRIX_BERRY [MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - 1, i].IsLock = false;
				Params.MATRIX_BERRY [MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - 1, i].IsEmpty = true;
				CheckWin = true;
				// The snail is removed from lst_Snail before its animation, so later crawls skip
				// it.
				lst_Snail.Remove (node);
				Disminish_Mission ();
				StartCoroutine (Move_Snail_To_Top (node));
				_Count_Finish ++;
			}
		}
		if (!CheckWin) {
			_Count_Crawl++;
			// Checks 1 and 2 just continue; the third crawls every snail and starts CheckWinAgain
			// in place of the base continuation.
			if (_Count_Crawl == 3) {
				foreach (GameObject item in lst_Snail) {
					item.GetComponent<Snail_Script> ().Crawl_Next ();
				}
				_Count_Crawl = 0;
				StartCoroutine (CheckWinAgain ());
			} else
				base.Action_End_Check_Again ();
		} else
			SortAgain ();
	}

	private IEnumerator Move_Snail_To_Top(GameObject item){
		
		// The snail is reparented to MainPanel so it leaves its slot before moving.
		item.transform.SetParent(MainPanel);
		Vector3 pos = item.transform.position;
		Vector3 scale = item.transform.localScale;
		// First it drops 0.5 and grows by 0.7 over 0.4 s; after 0.3 s it flies to Board_Condition
		// while its scale goes to 0.7, and after another 0.7 s it is destroyed.
		pos.y -= 0.5f;
		scale.x += .7f;
		scale.y += .7f;

		iTween.MoveTo (item, pos, .4f);
		iTween.ScaleTo (item, scale, .4f);

		yield return new WaitForSeconds (0.3f);

		pos = Board_Condition.position;
		scale.x = 0.7f;
		scale.y = 0.7f;

		iTween.MoveTo (item, pos, .7f);
		iTween.ScaleTo (item, scale, 1f);

		yield return new WaitForSeconds (0.7f);

		Destroy(item);
	}

	private void Disminish_Mission(){
		int Condtion = int.Parse (txtCondition.text.Trim ());
		if (Condtion > 0) {
			txtCondition.text = (Condtion - 1) + string.Empty;
		}
	}

	public override bool Check_Finish_Level(){
		int Condition_Win = int.Parse (MySetting.CURRENT_LEVEL.Condition_Win.Trim());
		if (_Count_Finish >= Condition_Win) {
			return true;	
		}
		return false;
	}

	private void Init_Snail(int index){
	

		Hashtable tbl = tbl_Position_Special [index] as Hashtable;
		Hashtable tbl_Next = tbl_Position_Special [index + 1] as Hashtable;

		int x = (int)tbl ["X"];
		int y = (int)tbl ["Y"];

		int Next_Node_X = (int)tbl_Next ["X"];
		int Next_Node_Y = (int)tbl_Next ["Y"];

		GameObject node_T = Params.MATRIX_BERRY [x, y].gameObject;
		// The slot is locked and its berry destroyed before the snail is placed in it.
		node_T.GetComponent<Slot_Script> ().IsLock = true;
		Destroy (node_T.transform.GetChild (0).gameObject);
		GameObject Snail = Instantiate (_Snail, node_T.transform.position, Quaternion.identity, node_T.transform) as GameObject;

		Snail. GetComponent<Snail_Script> ().Init (x, y);
		// The snail faces the paired next cell.
		Snail.GetComponent<Snail_Script> ().Rotation (Next_Node_X, Next_Node_Y);
	
		lst_Snail.Add (Snail);
	}
}
