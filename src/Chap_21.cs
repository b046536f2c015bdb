/*
 * Runs the butterfly mission. Butterflies fly in from one of four edge points and settle on random
 * berries. Removing such a berry sends its butterfly to the condition board and lowers the
 * remaining target. Removals are counted during a pass, and Action_End_Check_Again spawns the same
 * number of new butterflies before handing back to the base class. The level is won once the
 * target read from Condition_Win reaches zero.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Chap_21 : Control_Matrix_Script
{
	public Transform Pos_1;

	public Transform Pos_2;

	public Transform Pos_3;

	public Transform Pos_4;

	public GameObject _ButterFly;

	private int num_ButterFly_Removed;

	private int Misson_ButterFly;

	public void OnLevelWasLoaded(int level)
	{
		base.OnLevelWasLoaded(level);
		InitBoard_Mission();
	}

	/// <summary>
	/// The first butterflies spawn half a second after Start.
	/// </summary>
	private IEnumerator Start()
	{
		yield return new WaitForSeconds(0.5f);
		Init_Special();
	}

	public override void Init_Special()
	{
		Misson_ButterFly = int.Parse(MySetting.CURRENT_LEVEL.Condition_Win.Trim());
		Hashtable tblSpecial = MySetting.CURRENT_LEVEL.Table_Postion_Special();
		// Only the entry under key 0 is read. Its Y is the number of butterflies spawned at start.
		Hashtable data = tblSpecial[0] as Hashtable;
		int count = (int)data["Y"];
		for (int i = 0; i < count; i++)
		{
			Init_ButterFly();
		}
	}

	public override bool Action_Begin_Remove_Berry(GameObject berryRemove)
	{
		if (berryRemove.GetComponent<Berry_Script>().myChild != null)
		{
			Remove_ButterFly(berryRemove);
		}
		return base.Action_Begin_Remove_Berry(berryRemove);
	}

	public override void Action_End_Check_Again()
	{
		if (num_ButterFly_Removed > 0)
		{
			for (int i = 0; i < num_ButterFly_Removed; i++)
			{
				Init_ButterFly();
			}
		}
		num_ButterFly_Removed = 0;
		base.Action_End_Check_Again();
	}

	public override bool Check_Finish_Level()
	{
		if (Misson_ButterFly <= 0)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Retries random cells until the berry there has no child object. The butterfly is then
	/// parented to that berry and recorded as its myChild, so it leaves with the berry.
	/// </summary>
	private void Init_ButterFly()
	{
		// The upper bound is exclusive, so draws are 1 to 4; a draw of 4 falls to the default.
		int pos = Random.Range(1, 5);
		int row = 1;
		int col = 1;
		bool isRetry = true;
		GameObject berry = null;
		Transform startPos;
		switch (pos)
		{
		case 1:
			startPos = Pos_1;
			break;
		case 2:
			startPos = Pos_2;
			break;
		case 3:
			startPos = Pos_3;
			break;
		default:
			startPos = Pos_4;
			break;
		}
		do
		{
			row = Random.Range(0, MySetting.CURRENT_LEVEL.Chapter_of_Level.Height);
			col = Random.Range(0, MySetting.CURRENT_LEVEL.Chapter_of_Level.Width);
			berry = Params.MATRIX_BERRY[row, col].transform.GetChild(0).gameObject;
			if (berry.GetComponent<Berry_Script>().myChild == null)
			{
				isRetry = false;
			}
		}
		while (isRetry);
		GameObject butterFly = Object.Instantiate(_ButterFly, startPos.position, Quaternion.identity, MainPanel) as GameObject;
		iTween.MoveTo(butterFly, iTween.Hash("position", berry.transform.position, "time", 0.7f, "easetype", iTween.EaseType.linear));
		berry.GetComponent<Berry_Script>().myChild = butterFly;
		butterFly.transform.SetParent(berry.transform);
	}

	private void Remove_ButterFly(GameObject berry)
	{
		// The butterfly is moved to MainPanel first, so destroying the berry does not destroy it
		// along with its parent.
		num_ButterFly_Removed++;
		GameObject butterFly = berry.GetComponent<Berry_Script>().myChild;
		butterFly.transform.SetParent(MainPanel);
		iTween.ScaleTo(butterFly, iTween.Hash("x", 1.5f, "y", 1.5f, "time", 0.02f, "easetype", iTween.EaseType.linear));
		iTween.MoveTo(butterFly, iTween.Hash("position", Board_Condition.position, "time", 0.7f, "easetype", iTween.EaseType.linear, "oncomplete", "OnComplete_Fly_Remove", "oncompletetarget", base.gameObject, "oncompleteparams", butterFly));
		butterFly.GetComponent<Animator>().SetBool("isFly", true);
	}

	/// <summary>
	/// Lowers the target and its text for each butterfly that lands, and never goes below zero.
	/// </summary>
	public void OnComplete_Fly_Remove(GameObject _butterFly)
	{
		if (Misson_ButterFly > 0)
		{
			Misson_ButterFly--;
			txtCondition.text = Misson_ButterFly.ToString();
		}
		Object.Destroy(_butterFly);
	}
}
