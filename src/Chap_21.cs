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
	/// Placement waits half a second, presumably so the board exists before butterflies are
	/// attached.
	/// </summary>
	private IEnumerator Start()
	{
		yield return new WaitForSeconds(0.5f);
		Init_Special();
	}

	public override void Init_Special()
	{
		Misson_ButterFly = int.Parse(MySetting.CURRENT_LEVEL.Condition_Win.Trim());
		Hashtable hashtable = MySetting.CURRENT_LEVEL.Table_Postion_Special();
		// The initial butterfly count is the Y of entry 0 in the special-position table.
		Hashtable hashtable2 = hashtable[0] as Hashtable;
		int num = (int)hashtable2["Y"];
		for (int i = 0; i < num; i++)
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

	/// <summary>
	/// Each butterfly cleared in this pass is replaced once the board settles, so the number on the
	/// board stays constant.
	/// </summary>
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

	private void Init_ButterFly()
	{
		// The upper bound is exclusive, so draws are 1 to 4; a draw of 4 falls to the default.
		int num = Random.Range(1, 5);
		int index = 1;
		int index2 = 1;
		bool flag = true;
		GameObject gameObject = null;
		Transform transform;
		switch (num)
		{
		case 1:
			transform = Pos_1;
			break;
		case 2:
			transform = Pos_2;
			break;
		case 3:
			transform = Pos_3;
			break;
		default:
			transform = Pos_4;
			break;
		}
		// The loop retries until it finds a berry with no child; if every berry has one, it never
		// ends.
		do
		{
			index = Random.Range(0, MySetting.CURRENT_LEVEL.Chapter_of_Level.Height);
			index2 = Random.Range(0, MySetting.CURRENT_LEVEL.Chapter_of_Level.Width);
			gameObject = Params.MATRIX_BERRY[index, index2].gameObject.transform.GetChild(0).gameObject;
			if (gameObject.GetComponent<Berry_Script>().myChild == null)
			{
				flag = false;
			}
		}
		while (flag);
		GameObject gameObject2 = Object.Instantiate(_ButterFly, transform.position, Quaternion.identity, MainPanel) as GameObject;
		iTween.MoveTo(gameObject2, iTween.Hash("position", gameObject.transform.position, "time", 0.7f, "easetype", iTween.EaseType.linear));
		gameObject.GetComponent<Berry_Script>().myChild = gameObject2;
		gameObject2.transform.SetParent(gameObject.transform);
	}

	private void Remove_ButterFly(GameObject berry)
	{
		num_ButterFly_Removed++;
		GameObject gameObject = berry.GetComponent<Berry_Script>().myChild;
		gameObject.transform.SetParent(MainPanel);
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1.5f, "y", 1.5f, "time", 0.02f, "easetype", iTween.EaseType.linear));
		iTween.MoveTo(gameObject, iTween.Hash("position", Board_Condition.position, "time", 0.7f, "easetype", iTween.EaseType.linear, "oncomplete", "OnComplete_Fly_Remove", "oncompletetarget", base.gameObject, "oncompleteparams", gameObject));
		gameObject.GetComponent<Animator>().SetBool("isFly", true);
	}

	public void OnComplete_Fly_Remove(GameObject _butterFly)
	{
		// The counter only drops after the fly-out animation finishes and never goes below 0.
		if (Misson_ButterFly > 0)
		{
			Misson_ButterFly--;
			txtCondition.text = Misson_ButterFly.ToString();
		}
		Object.Destroy(_butterFly);
	}
}
