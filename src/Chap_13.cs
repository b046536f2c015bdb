/*
 * Runs a bag level: berries at the level's special positions each carry a bag, held as the berry's
 * myChild and fixed in place. Removing such a berry leaves its bag on the locked slot and counts
 * one toward the win condition. After every board check, only slots whose berry still carries a
 * bag stay unmovable.
 */
using System.Collections;
using UnityEngine;

public class Chap_13 : Control_Matrix_Script {

	public GameObject _Bag;
	/// <summary>
	/// Bags collected so far; compared with Condition_Win.
	/// </summary>
	private int _Count_Finish;

	public void OnLevelWasLoaded(int level){
		base.OnLevelWasLoaded (level);
		base.InitBoard_Mission ();

		Init_Special ();
	}

	public override void Init_Special(){

		//Create Bags 
		foreach (DictionaryEntry item in MySetting.CURRENT_LEVEL.Table_Postion_Special()) {
			Hashtable tbl = item.Value as Hashtable;
			int x = (int)tbl ["X"];
			int y = (int)tbl ["Y"];
			// Entries are read by value, so the order of keys does not matter here.
			GameObject berry = Params.MATRIX_BERRY [x, y].gameObject.transform.GetChild(0).gameObject;
			GameObject bag = Instantiate (_Bag, berry.transform.position, Quaternion.identity, berry.transform) as GameObject;
			berry.GetComponent<Berry_Script> ().myChild = bag;
			//bag isn't move 
			Params.MATRIX_BERRY[x, y].IsMove = false;
		}
	}

	public override bool Action_Begin_Remove_Berry(GameObject berryRemove){
		if (berryRemove.GetComponent<Berry_Script> ().myChild != null) {
			//Action Bag And Terminate Berry
			GameObject Node = berryRemove.transform.parent.gameObject;
			Node.GetComponent<Slot_Script> ().IsLock = true;
			GameObject Bag = berryRemove.GetComponent<Berry_Script> ().myChild;
			Bag.transform.SetParent (Node.transform);
			_Count_Finish++;
			Diminish_Condition ();
		}

		// Removal always proceeds, with or without a bag.
		return true;
	}

	public override void Action_End_Remove_Berry(){
		for (int i = 0; i < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; i++) {
			for (int j = 0; j < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; j++) {
	
				if (Params.MATRIX_BERRY [i, j].IsLock) {
					//Ignore Node, because it will not appear berry
					Params.MATRIX_BERRY [i, j].IsEmpty = false;
				}
			}
		}
	}

	public override void Action_End_Check_Again(){
		for (int i = 0; i < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; i++) {
			for (int j = 0; j < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; j++) {
				GameObject berry = Params.MATRIX_BERRY [i, j].transform.GetChild (0).gameObject;
				// IsMove is recomputed on every check, so a slot whose berry no longer carries a
				// bag becomes movable again.
				if (berry.tag != null && berry.tag == "BerryItem" && berry.GetComponent<Berry_Script>().myChild != null) {
					Params.MATRIX_BERRY [i, j].IsMove = false;
				} else {
					Params.MATRIX_BERRY [i, j].IsMove = true;
				}
			}
		}
		base.Action_End_Check_Again ();
	}

	public override bool Check_Finish_Level(){
		int Condition_Win = int.Parse (MySetting.CURRENT_LEVEL.Condition_Win.Trim());
		if (_Count_Finish >= Condition_Win) {
			return true;	
		}
		return false;
	}

	private void Diminish_Condition(){
		int Condtion = int.Parse (txtCondition.text.Trim ());
		if (Condtion > 0) {
			txtCondition.text = (Condtion - 1) + string.Empty;
		}
	}
}
