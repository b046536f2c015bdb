using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Chap_20 : Control_Matrix_Script
{
	public GameObject _ico_Char;

	private Hashtable tbl_Char_Random;

	private Hashtable tbl_Position_Char;

	private Hashtable tbl_Char_Removed;

	public GameObject Char_B;

	public GameObject Char_E;

	public GameObject Char_R;

	public GameObject Char_Y;

	private GameObject[] child;

	/// <summary>
	/// Init_Special must run before Init_Table_Char_Random; the table is built after the letter
	/// icons are placed.
	/// </summary>
	public void OnLevelWasLoaded(int level)
	{
		base.OnLevelWasLoaded(level);
		Init_Special();
		InitBoard_Mission();
		Init_Table_Char_Random();
		tbl_Char_Removed = new Hashtable();
	}

	protected override void InitBoard_Mission()
	{
		GameObject gameObject = Object.Instantiate(Board_Mission, Board_Condition.position, Quaternion.identity, MainPanel) as GameObject;
		if (gameObject.transform.childCount <= 0)
		{
			return;
		}
		// The goal board's children are the letter slots checked by Check_Finish_Level and
		// Check_Char.
		child = new GameObject[gameObject.transform.childCount];
		for (int i = 0; i < gameObject.transform.childCount; i++)
		{
			child[i] = gameObject.transform.GetChild(i).gameObject;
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
			// The column of each removed icon is queued, keyed by queue size, so a new or falling
			// berry that lands in that column gets the icon back.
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

	/// <summary>
	/// The level is won only when every letter slot on the goal board reports Status() true.
	/// </summary>
	public override bool Check_Finish_Level()
	{
		GameObject[] array = child;
		foreach (GameObject gameObject in array)
		{
			if (!gameObject.GetComponent<Char_Berry_Script>().Status())
			{
				return false;
			}
		}
		return true;
	}

	private void Action_Check_And_Add_Char_While_AddBerry_UpBerry(GameObject berry)
	{
		int getY = berry.transform.parent.gameObject.GetComponent<Slot_Script>().getY;
		int num = -1;
		foreach (DictionaryEntry item in tbl_Char_Removed)
		{
			int num2 = (int)item.Value;
			if (getY == num2)
			{
				GameObject gameObject = Object.Instantiate(_ico_Char, berry.transform.position, Quaternion.identity, berry.transform) as GameObject;
				berry.GetComponent<Berry_Script>().myChild = gameObject;
				num = (int)item.Key;
				break;
			}
		}
		// At most one queued icon is consumed per berry that arrives.
		if (num != -1)
		{
			tbl_Char_Removed.Remove(num);
		}
	}

	private void Random_Position_For_Char()
	{
		tbl_Position_Char = new Hashtable();
		// A third of the cells get an icon (integer division; for example 8x8 gives 21). The retry
		// loop draws until it hits an unused cell.
		int num = MySetting.CURRENT_LEVEL.Chapter_of_Level.Width * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height / 3;
		int num2 = MySetting.CURRENT_LEVEL.Chapter_of_Level.Height * MySetting.CURRENT_LEVEL.Chapter_of_Level.Width;
		for (int i = 0; i < num; i++)
		{
			bool flag = true;
			do
			{
				int num3 = Random.Range(0, num2);
				if (!tbl_Position_Char.ContainsKey(num3))
				{
					int num4 = num3 / MySetting.CURRENT_LEVEL.Chapter_of_Level.Width;
					int num5 = num3 % MySetting.CURRENT_LEVEL.Chapter_of_Level.Width;
					GameObject gameObject = Params.MATRIX_BERRY[num4, num5].transform.GetChild(0).gameObject;
					GameObject gameObject2 = Object.Instantiate(_ico_Char, gameObject.transform.position, Quaternion.identity, gameObject.transform) as GameObject;
					gameObject.GetComponent<Berry_Script>().myChild = gameObject2;
					tbl_Position_Char.Add(num3, 1);
					flag = false;
				}
			}
			while (flag);
		}
	}

	/// <summary>
	/// Each entry's X is a letter code and Y is how many of the 100 random buckets it fills. The
	/// total Y must stay at or below 100, or the retry loop never ends.
	/// </summary>
	private void Init_Table_Char_Random()
	{
		tbl_Char_Random = new Hashtable();
		Hashtable hashtable = MySetting.CURRENT_LEVEL.Table_Postion_Special();
		foreach (DictionaryEntry item in hashtable)
		{
			Hashtable obj = item.Value as Hashtable;
			int num = (int)obj["X"];
			int num2 = (int)obj["Y"];
			for (int i = 0; i < num2; i++)
			{
				bool flag = true;
				do
				{
					int num3 = Random.Range(0, 100);
					if (!tbl_Char_Random.ContainsKey(num3))
					{
						tbl_Char_Random.Add(num3, num);
						flag = false;
					}
				}
				while (flag);
			}
		}
	}

	private void Init_Char(GameObject berry)
	{
		GameObject gameObject = berry.transform.parent.gameObject;
		int num = Random_Char();
		GameObject original = Char_B;
		switch (num)
		{
		case 1:
			original = Char_B;
			break;
		case 2:
			original = Char_E;
			break;
		case 3:
			original = Char_R;
			break;
		case 4:
			original = Char_Y;
			break;
		default:
			original = Char_B;
			break;
		}
		GameObject gameObject2 = Object.Instantiate(original, gameObject.transform.position, Quaternion.identity, MainPanel) as GameObject;
		Vector3 localScale = gameObject2.transform.localScale;
		localScale.x = 1.5f;
		localScale.y = 1.5f;
		gameObject2.transform.localScale = localScale;
		iTween.MoveTo(gameObject2, iTween.Hash("position", Board_Condition.position, "time", 0.5f, "easetype", iTween.EaseType.linear, "delay", 0.1f, "oncomplete", "Oncomplete_Move_Top", "oncompletetarget", base.gameObject, "oncompleteparams", gameObject2));
		Check_Char(gameObject2);
	}

	/// <summary>
	/// Indexes that were never filled make the cast throw, and the catch returns 0, which Init_Char
	/// maps to letter B.
	/// </summary>
	private int Random_Char()
	{
		int result = 0;
		int index = 0;
		try
		{
			index = Random.Range(0, 100);
			result = (int)tbl_Char_Random[index];
			return result;
		}
		catch (System.Exception)
		{
			return result;
		}
	}

	private void Check_Char(GameObject _myChar)
	{
		GameObject[] array = child;
		foreach (GameObject gameObject in array)
		{
			// Only the first matching slot that is still unfilled, compared by tag, is marked.
			if (!gameObject.GetComponent<Char_Berry_Script>().Status() && gameObject.tag == _myChar.tag)
			{
				gameObject.GetComponent<Char_Berry_Script>().Action_Unline();
				break;
			}
		}
	}

	public void Oncomplete_Move_Top(GameObject _myChar)
	{
		Object.Destroy(_myChar);
	}
}
