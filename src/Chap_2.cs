/*
 * Runs the worm mission on top of Control_Matrix_Script. The level's Berry_Worm list names one to
 * three berry IDs, and for each one a random berry of that ID gets a worm and its slot is locked.
 * When a removed berry matches a listed ID, Check_Worm raises that ID's counter and lowers its
 * on-screen target, and the berry flies to the condition board. After each check pass,
 * Remove_Berry_Worm clears the locked slots; once none remain, it plants fresh worms and hands
 * back to the base class. Check_Finish_Level compares the counters with Condition_Win.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Chap_2 : Control_Matrix_Script
{
	/// <summary>
	/// Count how many berries of ID 2, 5 and 6 have been collected. Check_Worm raises them and
	/// Check_Finish_Level reads them.
	/// </summary>
	private int Worm_1;

	private int Worm_2;

	private int Worm_3;

	public GameObject Board_1Worm;

	public GameObject Board_2Wrom;

	public GameObject Board_3Worm;

	/// <summary>
	/// These are found by the names Condition_1 to Condition_3 inside the instantiated board. A
	/// text stays null when the chosen board has fewer slots.
	/// </summary>
	private Text txtCondition_1;

	private Text txtCondition_2;

	private Text txtCondition_3;

	public void OnLevelWasLoaded(int level)
	{
		base.OnLevelWasLoaded(level);
		InitBoard_Mission();
		Init_Special();
	}

	/// <summary>
	/// Picks the board prefab by how many IDs Berry_Worm lists, so "2,5" gives Board_2Wrom, and
	/// starts every counter text at Condition_Win. A list of four or more IDs instantiates no
	/// board.
	/// </summary>
	protected override void InitBoard_Mission()
	{
		string[] worms = MySetting.CURRENT_LEVEL.Berry_Worm.Split(',');
		if (worms.Length == 1)
		{
			Object.Instantiate(Board_1Worm, Board_Condition.position, Quaternion.identity, MainPanel);
			txtCondition_1 = GameObject.Find("Condition_1").GetComponent<Text>();
			txtCondition_1.text = MySetting.CURRENT_LEVEL.Condition_Win;
		}
		else if (worms.Length == 2)
		{
			Object.Instantiate(Board_2Wrom, Board_Condition.position, Quaternion.identity, MainPanel);
			txtCondition_1 = GameObject.Find("Condition_1").GetComponent<Text>();
			txtCondition_1.text = MySetting.CURRENT_LEVEL.Condition_Win;
			txtCondition_2 = GameObject.Find("Condition_2").GetComponent<Text>();
			txtCondition_2.text = MySetting.CURRENT_LEVEL.Condition_Win;
		}
		else if (worms.Length == 3)
		{
			Object.Instantiate(Board_3Worm, Board_Condition.position, Quaternion.identity, MainPanel);
			txtCondition_1 = GameObject.Find("Condition_1").GetComponent<Text>();
			txtCondition_1.text = MySetting.CURRENT_LEVEL.Condition_Win;
			txtCondition_2 = GameObject.Find("Condition_2").GetComponent<Text>();
			txtCondition_2.text = MySetting.CURRENT_LEVEL.Condition_Win;
			txtCondition_3 = GameObject.Find("Condition_3").GetComponent<Text>();
			txtCondition_3.text = MySetting.CURRENT_LEVEL.Condition_Win;
		}
	}

	public override void Init_Special()
	{
		if (MySetting.CURRENT_LEVEL.Chapter_of_Level.Chapter_Mission.ToUpper() == "WORM")
		{
			Add_Berry_Worm();
		}
	}

	/// <summary>
	/// Returns false only when a listed worm berry is taken to the board. In that case its slot is
	/// marked empty, the berry is reparented to Board_Condition, and OnComplete destroys it when
	/// the 0.4 second flight ends.
	/// </summary>
	public override bool Action_Begin_Remove_Berry(GameObject berryRemove)
	{
		if (MySetting.CURRENT_LEVEL.Chapter_of_Level.Chapter_Mission.ToUpper() == "WORM" && berryRemove.GetComponent<Berry_Script>().myWorm == null)
		{
			// This test reads the raw list text. Check_Worm then matches the trimmed ID exactly
			// and returns false for any ID other than 2, 5 or 6, which leads to the true return
			// below.
			if (MySetting.CURRENT_LEVEL.Berry_Worm.Contains(berryRemove.GetComponent<Berry_Script>().ID.ToString()))
			{
				if (Check_Worm(berryRemove.GetComponent<Berry_Script>().ID.ToString()))
				{
					Slot_Script component = berryRemove.transform.parent.GetComponent<Slot_Script>();
					iTween.MoveTo(berryRemove, iTween.Hash("position", Board_Condition.position, "time", 0.4f, "oncomplete", "OnComplete", "oncompletetarget", base.gameObject, "oncompleteparams", berryRemove));
					component.IsEmpty = true;
					berryRemove.transform.SetParent(Board_Condition);
					return false;
				}
				return true;
			}
		}
		// A berry that still carries its worm only loses the worm object here, then is reported as
		// removable.
		if (berryRemove.GetComponent<Berry_Script>().myWorm != null)
		{
			Object.Destroy(berryRemove.GetComponent<Berry_Script>().myWorm);
		}
		return true;
	}

	public override void Action_End_Remove_Berry()
	{
	}

	public override void Action_End_Check_Again()
	{
		Remove_Berry_Worm();
	}

	public override bool Check_Finish_Level()
	{
		// The single-worm case also requires a nonzero counter. With Condition_Win "0" it still
		// waits for one catch. With "5" and two worms, counters 5 and 4 give false.
		string[] worms = MySetting.CURRENT_LEVEL.Berry_Worm.Split(',');
		if (worms.Length == 1)
		{
			if (Worm_1 != 0 && Worm_1 >= int.Parse(MySetting.CURRENT_LEVEL.Condition_Win))
			{
				return true;
			}
		}
		else if (worms.Length == 2)
		{
			if (Worm_1 >= int.Parse(MySetting.CURRENT_LEVEL.Condition_Win) && Worm_2 >= int.Parse(MySetting.CURRENT_LEVEL.Condition_Win))
			{
				return true;
			}
		}
		else if (worms.Length == 3 && Worm_1 >= int.Parse(MySetting.CURRENT_LEVEL.Condition_Win) && Worm_2 >= int.Parse(MySetting.CURRENT_LEVEL.Condition_Win) && Worm_3 >= int.Parse(MySetting.CURRENT_LEVEL.Condition_Win))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each case adds one to its counter and lowers the displayed target, clamped at zero: text "3"
	/// becomes "2", and "0" stays "0".
	/// </summary>
	private bool Check_Worm(string _id)
	{
		int count = 0;
		switch (_id.Trim())
		{
		case "2":
			Worm_1++;
			count = int.Parse(txtCondition_1.text);
			txtCondition_1.text = ((count - 1 > 0) ? (count - 1).ToString() : "0");
			return true;
		case "5":
			Worm_2++;
			count = int.Parse(txtCondition_2.text);
			txtCondition_2.text = ((count - 1 > 0) ? (count - 1).ToString() : "0");
			return true;
		case "6":
			Worm_3++;
			count = int.Parse(txtCondition_3.text);
			txtCondition_3.text = ((count - 1 > 0) ? (count - 1).ToString() : "0");
			return true;
		default:
			return false;
		}
	}

	/// <summary>
	/// Runs after each check pass. Locked slots are the ones Add_Berry_Worm marked, so each one is
	/// unlocked and queued for removal.
	/// </summary>
	private void Remove_Berry_Worm()
	{
		int count = 0;
		for (int i = 0; i < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; i++)
		{
			for (int j = 0; j < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; j++)
			{
				if (Params.MATRIX_BERRY[i, j].IsLock)
				{
					// For example, with Height 7 the cell i=1, j=2 gets index 9.
					int index = i * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + j;
					Params.MATRIX_BERRY[i, j].IsLock = false;
					add_Berry_Remove_To_List(index, i, j);
					count++;
				}
			}
		}
		// While anything was queued, the basket coroutine takes over. New worms are planted, and
		// the base check continues, only on a pass that finds no locked slot.
		if (count > 0)
		{
			StartCoroutine(Begin_Move_Berry_To_Basket());
			return;
		}
		Add_Berry_Worm();
		base.Action_End_Check_Again();
	}

	/// <summary>
	/// Static. For each listed ID, it gathers every slot whose berry has that ID, then puts a worm
	/// on one of them at random and locks the slot. IDs with no berry on the grid are skipped.
	/// </summary>
	public static void Add_Berry_Worm()
	{
		if (MySetting.CURRENT_LEVEL.Chapter_of_Level.Chapter_Mission.ToUpper() != "WORM")
		{
			return;
		}
		string[] worms = MySetting.CURRENT_LEVEL.Berry_Worm.Split(',');
		if (worms.Length <= 0)
		{
			return;
		}
		for (int i = 0; i < worms.Length; i++)
		{
			int id = int.Parse(worms[i].Trim());
			ArrayList lstSlot = new ArrayList();
			for (int j = 0; j < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; j++)
			{
				for (int k = 0; k < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; k++)
				{
					if (Params.MATRIX_BERRY[j, k].getID == id)
					{
						lstSlot.Add(Params.MATRIX_BERRY[j, k]);
					}
				}
			}
			if (lstSlot.Count <= 0)
			{
				continue;
			}
			// The integer overload excludes the upper bound, so the index always falls inside
			// lstSlot.
			int index = Random.Range(0, lstSlot.Count);
			GameObject berry = ((Slot_Script)lstSlot[index]).transform.GetChild(0).gameObject;
			berry.GetComponent<Berry_Script>().InitWorm();
			((Slot_Script)lstSlot[index]).IsLock = true;
		}
	}

	/// <summary>
	/// This is the iTween oncomplete target named in Action_Begin_Remove_Berry.
	/// </summary>
	public void OnComplete(GameObject berryRemove)
	{
		Object.Destroy(berryRemove);
	}
}
