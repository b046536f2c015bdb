/*
 * Runs a word level: letter tiles B, E, R and Y are attached to berries as myChild, and the level
 * is won when the word BERRY can be traced across orthogonally adjacent cells. Letters are spread
 * over the special positions, or over randomly chosen cells when the level has none. A removed
 * letter is remembered with its slot's getY value and handed to the next berry added or moved up
 * with the same value. After each board check, every B starts a search tree of paths spelling the
 * word, and the deepest path found is kept in _Node_Leaf, highlighted and checked for all five
 * letters.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Chap_14 : Control_Matrix_Script 
{
	/// <summary>
	/// Tags of the letter prefabs; the searches compare myChild.tag against these.
	/// </summary>
	private const string Tab_B = "Char_B";
	private const string Tab_E = "Char_E";
	private const string Tab_R = "Char_R";
	private const string Tab_Y = "Char_Y";

	public GameObject _Char_B;
	public GameObject _Char_E;
	public GameObject _Char_R;
	public GameObject _Char_Y;

	private int Limit_B;
	private int Limit_E;
	private int Limit_R;
	private int Limit_Y;
	/// <summary>
	/// Limit_B takes whatever remains after the random R, E and Y counts, each drawn no larger than
	/// the positions still free.
	/// </summary>
	private int Limit_Char; // Limit_B + Limit_E + Limit_R + Limit_Y
	/// <summary>
	/// Position index to 1 once a letter has been placed there.
	/// </summary>
	private Hashtable tbl_Pos_Had_Char;
	/// <summary>
	/// Position index to a Hashtable with int "X" and "Y"; Random_Position fills it when the level
	/// has no special positions.
	/// </summary>
	private Hashtable tbl_Possition_Special;

	/// <summary>
	/// Random.Range with int arguments excludes the maximum, so R draws 10 to 14, E 7 to 9 and Y 3
	/// to 4.
	/// </summary>
	private int Max_E = 10;
	private int Max_R = 15;
	private int Max_Y = 5;

	private int Min_E = 7;
	private int Min_R = 10;
	private int Min_Y = 3;

	/// <summary>
	/// Int key to a "getY - tag" string for each letter removed with its berry and not yet given
	/// back.
	/// </summary>
	private Hashtable tbl_Char_Removed;
	/// <summary>
	/// Deepest path end found by the last check; its _char_find is the number of letters matched.
	/// </summary>
	private My_Node _Node_Leaf;


	public void OnLevelWasLoaded (int level){
		base.OnLevelWasLoaded (level);
		
		Init_Special ();
		tbl_Char_Removed = new Hashtable ();
	}

	public override void Init_Special (){
		tbl_Pos_Had_Char = new Hashtable ();
		tbl_Possition_Special = MySetting.CURRENT_LEVEL.Table_Postion_Special ();
		if (tbl_Possition_Special != null && tbl_Possition_Special.Count > 0){
			Limit_Char = tbl_Possition_Special.Count;
		} else{
			// Setting for map not Special item
			Limit_Char = MySetting.CURRENT_LEVEL.Chapter_of_Level.Height * MySetting.CURRENT_LEVEL.Chapter_of_Level.Width / 2;
		}


		// With 32 positions, drawing R 12, E 8 and Y 3 gives B = 32 - 23 = 9. On a small board the
		// caps can zero the later letters: with 12 positions and R drawn as 12, E and Y become 0,
		// and so does B.
		Limit_R = Mathf.Min (Random.Range (Min_R, Max_R), Limit_Char);
		Limit_E = Mathf.Min (Random.Range (Min_E, Max_E), Limit_Char - Limit_R);
		Limit_Y = Mathf.Min (Random.Range (Min_Y, Max_Y), Limit_Char - Limit_R - Limit_E);
		Limit_B = (Limit_Char) - (Limit_R + Limit_E + Limit_Y);

		// The four limits add up to Limit_Char, so every position gets exactly one letter.
		if (tbl_Possition_Special != null && tbl_Possition_Special.Count > 0){
			Random_Position_For_Char (_Char_B, Limit_B);
			Random_Position_For_Char (_Char_E, Limit_E);
			Random_Position_For_Char (_Char_R, Limit_R);
			Random_Position_For_Char (_Char_Y, Limit_Y);

		}
		else 
		{
			Random_Position();

			Random_Position_For_Char (_Char_B, Limit_B);
			Random_Position_For_Char (_Char_E, Limit_E);
			Random_Position_For_Char (_Char_R, Limit_R);
			Random_Position_For_Char (_Char_Y, Limit_Y);
		}
	}
		

	public override bool Action_Begin_Remove_Berry (GameObject berryRemove){
		
		if (berryRemove.GetComponent<Berry_Script> ().myChild != null) {
			
			//Save Char to Check Again 
			int y = tbl_Char_Removed.Count;
			while (tbl_Char_Removed.ContainsKey (y))
				y++;
			int getY = berryRemove.transform.parent.gameObject.GetComponent<Slot_Script> ().getY;
			// The string is later split on '-' and trimmed, e.g. "3 - Char_R".
			string ch = getY + " - " + berryRemove.GetComponent<Berry_Script> ().myChild.tag;
			tbl_Char_Removed.Add (y, ch);

			//Remove Char Of Berry Removed
			Destroy(berryRemove.GetComponent<Berry_Script> ().myChild);
		}	
		return base.Action_Begin_Remove_Berry (berryRemove);
	}

	public override void Action_End_Add_Berry (GameObject BerryAdd){
		Action_Check_And_Add_Char_While_AddBerry_UpBerry (BerryAdd);
	}

	public override void Action_End_Up_Berry (GameObject berryUp){
		Action_Check_And_Add_Char_While_AddBerry_UpBerry (berryUp);
	}

	public override void Action_End_Check_Again (){
		// _result starts at 0 so that any B, which scores at least 1, replaces it.
		My_Node _result = new My_Node (){_char_find = 0 };
		for (int i = 0; i < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; i++) {
			for (int j = 0; j < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; j++) {
				GameObject node = Params.MATRIX_BERRY [i, j].transform.GetChild (0).gameObject;
				if (node.GetComponent<Berry_Script> ().myChild != null) 
				{
					// Every letter is reset first, so only the new best path ends up highlighted.
					node.GetComponent<Berry_Script> ().myChild.GetComponent<Char_Berry_Script> ().Change_Normal ();
					if (node.GetComponent<Berry_Script> ().myChild.tag != null && node.GetComponent<Berry_Script> ().myChild.tag == Tab_B) 
					{
						My_Node myNode = Check_String_Full_Berry (i, j);
						My_Node _Temp = Find_Node_Deep (myNode);
						// Only a strictly deeper path wins, so among equal depths the first B in
						// scan order keeps it.
						if (_result._char_find < _Temp._char_find) {
							_result = _Temp;
							_Node_Leaf = _Temp;

						}

					}
				}
			}
		}

		ChangeColor_For_Char ();

		base.Action_End_Check_Again ();
	}

	public override bool Check_Finish_Level (){
		int len = "BERRY".Length;
		// The level is won only when a path reaches all five letters of BERRY.
		if (_Node_Leaf._char_find == len)
			return true;
		return false;
	}

	private void ChangeColor_For_Char(){
		// A lone B, at depth 1, is not highlighted.
		if (_Node_Leaf._char_find > 1) {
			My_Node current = _Node_Leaf;
			GameObject node = current._me;
			GameObject berry = node.GetComponent<Berry_Script> ().myChild;
			// Walks from the leaf back to the B root through the boxed _parent links; the loop
			// stops at the root, whose letter is handled after it.
			while (current._parent != null) {
				//Change Color To Green
				berry.GetComponent<Char_Berry_Script> ().Action_Unline ();

				//Parent
				current = (My_Node)current._parent;
				node = current._me;
				berry = node.GetComponent<Berry_Script> ().myChild;

			}
			//Change Color_First_i
			berry.GetComponent<Char_Berry_Script> ().Action_Unline ();
		}
	}
		
	private My_Node Check_String_Full_Berry (int x, int y){
		My_Node node = new My_Node (); 
		node._me = Params.MATRIX_BERRY [x, y].transform.GetChild (0).gameObject;
		node._parent = null;
		node._child = new ArrayList ();
		// The B itself counts as the first letter matched.
		node._char_find = 1;
		node.x = x;
		node.y = y;
		node._Node_Leaf = new ArrayList ();
		Check (node, node);
		return node;
	}

	private void Check(My_Node parent, My_Node root){
		// _char_find is also the index of the next letter in "BERRY": depth 1 asks for E, depth 4
		// for Y, and depth 5 returns empty, which marks a full word.
		var tabName = get_TabName (parent._char_find);
		if (tabName == string.Empty) {
			// Leaves are gathered on the root only. My_Node is a struct passed by value, but its
			// ArrayList fields are shared references, so additions reach the root's list.
			root._Node_Leaf.Add (parent);
			return;
		}
		int x = parent.x;
		int y = parent.y;
		bool isHaveChild = false;

		// All four neighbours are tried and each match is followed, so branching paths are all
		// explored. No visited set is needed: each step moves to an adjacent cell and the only
		// repeated letter, R, sits at consecutive steps, so a path cannot return to a cell it has
		// used.
		if (Check_Char_Allow (x - 1, y, tabName)) {
			My_Node node = new My_Node ();
			node._me = Params.MATRIX_BERRY [x - 1, y].transform.GetChild (0).gameObject;
			// Assigning the struct to the object field boxes a copy of the parent, which
			// ChangeColor_For_Char later unboxes.
			node._parent = parent;
			node._child = new ArrayList ();
			node._char_find = parent._char_find + 1;
			node.x = x - 1;
			node.y = y;
			parent._child.Add (node);
			isHaveChild = true;
			Check (node, root);
		} 
		if (Check_Char_Allow (x + 1, y, tabName)) {
			My_Node node = new My_Node ();
			node._me = Params.MATRIX_BERRY [x + 1, y].transform.GetChild (0).gameObject;
			node._parent = parent;
			node._child = new ArrayList ();
			node._char_find = parent._char_find + 1;
			node.x = x + 1;
			node.y = y;
			parent._child.Add (node);
			isHaveChild = true;
			Check (node, root);
		} 
		if (Check_Char_Allow (x, y - 1, tabName)) {
			My_Node node = new My_Node ();
			node._me = Params.MATRIX_BERRY [x, y - 1].transform.GetChild (0).gameObject;
			node._parent = parent;
			node._child = new ArrayList ();
			node._char_find = parent._char_find + 1;
			node.x = x;
			node.y = y - 1;
			parent._child.Add (node);
			isHaveChild = true;
			Check (node, root);
		} 
		if (Check_Char_Allow (x, y + 1, tabName)) {
			My_Node node = new My_Node ();
			node._me = Params.MATRIX_BERRY [x, y + 1].transform.GetChild (0).gameObject;
			node._parent = parent;
			node._child = new ArrayList ();
			node._char_find = parent._char_find + 1;
			node.x = x;
			node.y = y +1;
			parent._child.Add (node);
			isHaveChild = true;
			Check (node, root);
		} 
		// A dead end is kept as a leaf too, so partial paths still compete on depth.
		if (!isHaveChild) {
			root._Node_Leaf.Add (parent);
		} 
	}
		
	private bool Check_Char_Allow(int x, int y, string TabName){
		// x is checked against Height and y against Width, matching the index order used on
		// MATRIX_BERRY throughout.
		if ((x >= 0 && x < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height)
			&& (y >= 0 && y < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width)) {
			
			GameObject node = Params.MATRIX_BERRY [x, y].transform.GetChild (0).gameObject;
			if (node.GetComponent<Berry_Script> ().myChild != null) {
				string TabChildName = node.GetComponent<Berry_Script> ().myChild.tag;
				if (TabChildName != null && TabChildName == TabName)
					return true;
				return false;
			} 
		}
		return false;
	}

	private string get_TabName(int pos){
		string Temp = "BERRY";
		// pos 0 would give B, which is never asked for, since searches start at depth 1.
		if (pos < Temp.Length) {
			char ch = Temp [pos];
			switch (ch) {
			case 'B' :
				return Tab_B;
			case 'E' :
				return Tab_E;
			case 'R' :
				return Tab_R;
			case 'Y' :
				return Tab_Y;
			}	
		}

		return string.Empty;
	}

	private void Action_Check_And_Add_Char_While_AddBerry_UpBerry(GameObject berry){
		int getY = berry.transform.parent.gameObject.GetComponent<Slot_Script> ().getY;
		int _key = -1;
		// Hashtable order is unspecified, so when several entries share this getY, the one
		// enumerated first is used.
		foreach (var each in tbl_Char_Removed) {
			string ch = (string)((DictionaryEntry)each).Value;
			if (ch != null) {
				string[] _result = ch.Split ('-');
				int y = int.Parse (_result [0].Trim ());
				if (getY == y) {
					string _char = _result [1].Trim ();
					Init_Char_For_Berry (berry, _char);
					_key = (int)((DictionaryEntry)each).Key;
					break;
				}
			}
		}
		// The entry is removed after the loop, because removing it during the foreach would break
		// the enumeration.
		if (_key != -1)
			tbl_Char_Removed.Remove (_key);
	}

	private void Init_Char_For_Berry(GameObject berry, string _char){
		GameObject char_berry = null;
		// A tag matching none of the four cases leaves char_berry null, which clears myChild.
		switch (_char.Trim ()) {
		case Tab_B:
			char_berry = Instantiate (_Char_B, berry.transform.position, Quaternion.identity, berry.transform) as GameObject;
			break;
		case Tab_E:
			char_berry = Instantiate (_Char_E, berry.transform.position, Quaternion.identity, berry.transform) as GameObject;
			break;
		case Tab_R:
			char_berry = Instantiate (_Char_R, berry.transform.position, Quaternion.identity, berry.transform) as GameObject;
			break;
		case Tab_Y:
			char_berry = Instantiate (_Char_Y, berry.transform.position, Quaternion.identity, berry.transform) as GameObject;
			break;
		}
		berry.GetComponent<Berry_Script> ().myChild = char_berry;
	}
		
	private void Random_Position(){
		tbl_Possition_Special = new Hashtable ();
		Hashtable tbl_Cache = new Hashtable ();
		int Limit_Map = MySetting.CURRENT_LEVEL.Chapter_of_Level.Height * MySetting.CURRENT_LEVEL.Chapter_of_Level.Width;
		for (int i = 0; i < Limit_Char; i++) {
			bool IsRuning = true;
			do {
				// Draws until an unused cell appears; tbl_Cache holds the flat indexes already
				// taken.
				int rd = UnityEngine.Random.Range (0, Limit_Map);
				if (!tbl_Cache.ContainsValue (rd)) {
					// Converts a flat index to a cell by Width, e.g. with Width 8, rd 19 gives x
					// 2, y 3.
					int x = rd / MySetting.CURRENT_LEVEL.Chapter_of_Level.Width;
					int y = rd % MySetting.CURRENT_LEVEL.Chapter_of_Level.Width;
					Hashtable tbl_pos = new Hashtable ();
					tbl_pos.Add ("X", x);
					tbl_pos.Add ("Y", y);
					tbl_Cache.Add (i, rd);
					tbl_Possition_Special.Add (i, tbl_pos);
					IsRuning = false;
				}
			} while (IsRuning);
		}
	}

	private void Random_Position_For_Char(GameObject _char, int _limit){
		for (int i = 0; i < _limit; i++) {
			bool IsRuning = true;
			do {
				// Retries until a free position is drawn; there are never more letters than
				// positions.
				int rd = UnityEngine.Random.Range (0, Limit_Char);
				if (!tbl_Pos_Had_Char.ContainsKey (rd)) {
					Hashtable tbl = (Hashtable)tbl_Possition_Special [rd];
					int x = (int)tbl ["X"];
					int y = (int)tbl ["Y"];
					GameObject node = Params.MATRIX_BERRY [x, y].transform.GetChild (0).gameObject;

					//Init Char
					GameObject char_berry = Instantiate (_char, node.transform.position, Quaternion.identity, node.transform) as GameObject;
					node.GetComponent<Berry_Script> ().myChild = char_berry;

					tbl_Pos_Had_Char.Add (rd, 1);
					IsRuning = false;
				}
			} while (IsRuning);
		}
	}

	/// <summary>
	/// Returns the leaf with the highest _char_find, or the root when no leaf is deeper; ties keep
	/// the earlier leaf.
	/// </summary>
	public My_Node Find_Node_Deep(My_Node root){
		My_Node _Max = root;
		foreach (My_Node item in root._Node_Leaf) {
			if(item._char_find > _Max._char_find)
				_Max = item;
		}
		return _Max;
	}
}

/// <summary>
/// One step of a BERRY path: the berry, its grid cell, the number of letters matched up to it, and
/// links to its parent and children. _parent is typed object because a struct cannot contain a
/// field of its own type, and _Node_Leaf is filled only on the root.
/// </summary>
public struct My_Node {
	public GameObject _me;
	public object _parent;
	public ArrayList _child;
	public ArrayList _Node_Leaf;
	public int _char_find;

	public int x;
	public int y;

	public override string ToString ()
	{
		string str = "[" + x + "," + y + "] ";
		return str;
	}
}
