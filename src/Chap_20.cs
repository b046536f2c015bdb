/*
 * Runs the letter mission. At load, about a third of the grid's berries get an icon. Removing an
 * iconed berry spawns a letter prefab that flies to the condition board and unlocks a matching
 * unfinished letter there. The column of each removed icon is queued in tbl_Char_Removed, and the
 * next berry added or moved up in that column takes a new icon. Which letter appears is drawn from
 * tbl_Char_Random, a table with 100 slots filled from the level's special data. The level ends
 * when every board letter's Status() is true.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Chap_20 : Control_Matrix_Script
{
	public GameObject _ico_Char;

	/// <summary>
	/// Maps draw slots 0 to 99 to letter codes. Slots left unfilled make Random_Char return 0.
	/// </summary>
	private Hashtable tbl_Char_Random;

	private Hashtable tbl_Position_Char;

	/// <summary>
	/// Maps a unique key to the column (getY) of an iconed berry that was removed and still waits
	/// for a replacement icon.
	/// </summary>
	private Hashtable tbl_Char_Removed;

	public GameObject Char_B;

	public GameObject Char_E;

	public GameObject Char_R;

	public GameObject Char_Y;

	/// <summary>
	/// Holds the board's letter objects, each with a Char_Berry_Script, for Check_Char and
	/// Check_Finish_Level.
	/// </summary>
	private GameObject[] child;

	public void OnLevelWasLoaded(int level)
	{
		base.OnLevelWasLoaded(level);
		Init_Special();
		InitBoard_Mission();
		Init_Table_Char_Random();
		// Created after Init_Special, which only places icons and never reads this table.
		tbl_Char_Removed = new Hashtable();
	}

	protected override void InitBoard_Mission()
	{
		GameObject board = Object.Instantiate(Board_Mission, Board_Condition.position, Quaternion.identity, MainPanel) as GameObject;
		if (board.transform.childCount <= 0)
		{
			return;
		}
		child = new GameObject[board.transform.childCount];
		for (int i = 0; i < board.transform.childCount; i++)
		{
			child[i] = board.transform.GetChild(i).gameObject;
		}
	}

	public override void Init_Special()
	{
		Random_Position_For_Char();
	}

	public override bool Action_Begin_Remove_Berry(GameObject berryRemove)
	{
		if (berryRemove.GetComponent<Berry_Script>().myChild != null)
		{
			// The key starts at the current count, so with keys {0, 2} it tries 2 and settles on
			// 3.
			int count = tbl_Char_Removed.Count;
			// A key still queued after a middle entry was removed is skipped.
			while (tbl_Char_Removed.ContainsKey(count))
				count++;
			int getY = berryRemove.transform.parent.gameObject.GetComponent<Slot_Script>().getY;
			tbl_Char_Removed.Add(count, getY);
			Init_Char(berryRemove);
			Object.Destroy(berryRemove.GetComponent<Berry_Script>().myChild);
		}
		return base.Action_Begin_Remove_Berry(berryRemove);
	}

	public override void Action_End_Add_Berry(GameObject BerryAdd)
	{
		Action_Check_And_Add_Char_While_AddBerry_UpBerry(BerryAdd);
	}

	public override void Action_End_Up_Berry(GameObject berryUp)
	{
		Action_Check_And_Add_Char_While_AddBerry_UpBerry(berryUp);
	}

	public override bool Check_Finish_Level()
	{
		foreach (GameObject slot in child)
		{
			if (!slot.GetComponent<Char_Berry_Script>().Status())
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Only the first queued entry for this berry's column is used, so a column queued twice needs
	/// two arrivals.
	/// </summary>
	private void Action_Check_And_Add_Char_While_AddBerry_UpBerry(GameObject berry)
	{
		int getY = berry.transform.parent.gameObject.GetComponent<Slot_Script>().getY;
		int key = -1;
		foreach (DictionaryEntry item in tbl_Char_Removed)
		{
			int y = (int)item.Value;
			if (getY == y)
			{
				GameObject icon = Object.Instantiate(_ico_Char, berry.transform.position, Quaternion.identity, berry.transform) as GameObject;
				berry.GetComponent<Berry_Script>().myChild = icon;
				key = (int)item.Key;
				break;
			}
		}
		// Removal happens after the loop because changing a Hashtable while enumerating it throws
		// InvalidOperationException.
		if (key != -1)
		{
			tbl_Char_Removed.Remove(key);
		}
	}

	private void Random_Position_For_Char()
	{
		tbl_Position_Char = new Hashtable();
		// Integer division: a 7 by 8 grid gives 56 / 3 = 18 icons, each on a distinct cell.
		int numChar = MySetting.CURRENT_LEVEL.Chapter_of_Level.Width * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height / 3;
		int numCell = MySetting.CURRENT_LEVEL.Chapter_of_Level.Height * MySetting.CURRENT_LEVEL.Chapter_of_Level.Width;
		for (int i = 0; i < numChar; i++)
		{
			bool isRetry = true;
			do
			{
				int index = Random.Range(0, numCell);
				if (!tbl_Position_Char.ContainsKey(index))
				{
					// Cell indices are row-major by Width, so index 17 on a width of 8 is row 2,
					// column 1.
					int row = index / MySetting.CURRENT_LEVEL.Chapter_of_Level.Width;
					int col = index % MySetting.CURRENT_LEVEL.Chapter_of_Level.Width;
					GameObject berry = Params.MATRIX_BERRY[row, col].transform.GetChild(0).gameObject;
					GameObject icon = Object.Instantiate(_ico_Char, berry.transform.position, Quaternion.identity, berry.transform) as GameObject;
					berry.GetComponent<Berry_Script>().myChild = icon;
					tbl_Position_Char.Add(index, 1);
					isRetry = false;
				}
			}
			while (isRetry);
		}
	}

	private void Init_Table_Char_Random()
	{
		tbl_Char_Random = new Hashtable();
		// Each entry gives a letter code in X and a count in Y. The code takes Y distinct slots
		// out of 100, which makes its draw chance Y percent.
		Hashtable tblSpecial = MySetting.CURRENT_LEVEL.Table_Postion_Special();
		foreach (DictionaryEntry item in tblSpecial)
		{
			Hashtable data = item.Value as Hashtable;
			int code = (int)data["X"];
			int count = (int)data["Y"];
			for (int i = 0; i < count; i++)
			{
				bool isRetry = true;
				do
				{
					int index = Random.Range(0, 100);
					if (!tbl_Char_Random.ContainsKey(index))
					{
						tbl_Char_Random.Add(index, code);
						isRetry = false;
					}
				}
				while (isRetry);
			}
		}
	}

	private void Init_Char(GameObject berry)
	{
		GameObject slot = berry.transform.parent.gameObject;
		int code = Random_Char();
		GameObject prefab = Char_B;
		switch (code)
		{
		case 1:
			prefab = Char_B;
			break;
		case 2:
			prefab = Char_E;
			break;
		case 3:
			prefab = Char_R;
			break;
		case 4:
			prefab = Char_Y;
			break;
		default:
			prefab = Char_B;
			break;
		}
		// Parented to MainPanel at 1.5 scale, it flies to the board after 0.1 seconds and is
		// destroyed by Oncomplete_Move_Top.
		GameObject myChar = Object.Instantiate(prefab, slot.transform.position, Quaternion.identity, MainPanel) as GameObject;
		Vector3 localScale = myChar.transform.localScale;
		localScale.x = 1.5f;
		localScale.y = 1.5f;
		myChar.transform.localScale = localScale;
		iTween.MoveTo(myChar, iTween.Hash("position", Board_Condition.position, "time", 0.5f, "easetype", iTween.EaseType.linear, "delay", 0.1f, "oncomplete", "Oncomplete_Move_Top", "oncompletetarget", base.gameObject, "oncompleteparams", myChar));
		Check_Char(myChar);
	}

	private int Random_Char()
	{
		int result = 0;
		int index = 0;
		try
		{
			index = Random.Range(0, 100);
			// An empty slot gives null, and unboxing it throws. The catch then returns 0, which
			// Init_Char maps to Char_B. With codes {2: 30, 3: 20}, half of all draws give B.
			result = (int)tbl_Char_Random[index];
			return result;
		}
		catch (System.Exception)
		{
			return result;
		}
	}

	/// <summary>
	/// Unlocks the first unfinished board letter whose tag equals the prefab's tag. A letter with
	/// no matching unfinished slot changes nothing.
	/// </summary>
	private void Check_Char(GameObject _myChar)
	{
		foreach (GameObject slot in child)
		{
			if (!slot.GetComponent<Char_Berry_Script>().Status() && slot.tag == _myChar.tag)
			{
				slot.GetComponent<Char_Berry_Script>().Action_Unline();
				break;
			}
		}
	}

	public void Oncomplete_Move_Top(GameObject _myChar)
	{
		Object.Destroy(_myChar);
	}
}
