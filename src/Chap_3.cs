/*
 * Runs the bomb mission. The row Row_Special becomes a locked track, and bombs from the special
 * table replace berries at set cells with a 10-step timer. Locks follow each bomb as it is sorted.
 * After a check pass, any bomb in the row just above the track is pulled out, counted, flown to
 * the board, and the board is sorted again. Otherwise the bomb timers tick, and a bomb reaching
 * zero starts an expanding splash that ends in the finish scene as a loss. The level is won when
 * the removed count reaches Condition_Win.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Chap_3 : Control_Matrix_Script
{
	public GameObject _Boom;

	public Sprite _BackGround_1;

	public Sprite _BackGround_2;

	public Sprite _BackGround_3;

	/// <summary>
	/// Holds the bombs still on the grid. A bomb leaves the list when it reaches the track, and
	/// only listed bombs are ticked.
	/// </summary>
	private ArrayList lst_Boom;

	private int BoomReomved;

	private int num_destroy;

	public void OnLevelWasLoaded(int level)
	{
		// Reset before the base load so a replayed level starts with no bombs and a zero count.
		lst_Boom = new ArrayList();
		BoomReomved = 0;
		base.OnLevelWasLoaded(level);
		InitBoard_Mission();
		Init_Special();
	}

	public override void Init_Special()
	{
		// Row_Special is 1-based. The whole row is locked and skinned as a track with end caps.
		for (int i = 0; i < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; i++)
		{
			Params.MATRIX_BERRY[MySetting.CURRENT_LEVEL.Chapter_of_Level.Row_Special - 1, i].IsLock = true;
			if (i == 0)
			{
				Params.MATRIX_BERRY[MySetting.CURRENT_LEVEL.Chapter_of_Level.Row_Special - 1, i].gameObject.GetComponent<Image>().sprite = _BackGround_1;
			}
			else if (i == MySetting.CURRENT_LEVEL.Chapter_of_Level.Width - 1)
			{
				Params.MATRIX_BERRY[MySetting.CURRENT_LEVEL.Chapter_of_Level.Row_Special - 1, i].gameObject.GetComponent<Image>().sprite = _BackGround_3;
			}
			else
			{
				Params.MATRIX_BERRY[MySetting.CURRENT_LEVEL.Chapter_of_Level.Row_Special - 1, i].gameObject.GetComponent<Image>().sprite = _BackGround_2;
			}
		}
		Hashtable tblSpecial = MySetting.CURRENT_LEVEL.Table_Postion_Special();
		int count = tblSpecial.Count;
		for (int j = 0; j < count; j++)
		{
			// X is the row and Y is the column. The berry there is destroyed and a bomb takes its
			// place inside the same slot, which is locked.
			Hashtable data = (Hashtable)tblSpecial[j];
			int row = (int)data["X"];
			int col = (int)data["Y"];
			GameObject berry = Params.MATRIX_BERRY[row, col].transform.GetChild(0).gameObject;
			Vector3 position = berry.transform.position;
			UnityEngine.Object.Destroy(berry);
			GameObject boom = UnityEngine.Object.Instantiate(_Boom, position, Quaternion.identity, Params.MATRIX_BERRY[row, col].transform) as GameObject;
			Params.MATRIX_BERRY[row, col].IsLock = true;
			boom.GetComponent<Boom_Item_Script>().Time = 10;
			lst_Boom.Add(boom);
		}
	}

	public override void Action_Special_Sort(GameObject special)
	{
		base.Action_Special_Sort(special);
		special.GetComponent<Boom_Item_Script>().Wake_Up();
	}

	public override void Action_Special_End_Sort(GameObject specical, Transform posMove, Transform posOld)
	{
		// The lock moves with the bomb, so its new slot is marked held and the old one is freed.
		posMove.GetComponent<Slot_Script>().IsLock = true;
		posOld.GetComponent<Slot_Script>().IsLock = false;
	}

	public override void Action_End_Check_Again()
	{
		bool isRemoved = false;
		for (int i = 0; i < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; i++)
		{
			// Row_Special - 2 is the 0-based row directly above the track. A locked slot there can
			// only hold a bomb.
			Slot_Script slot_Script = Params.MATRIX_BERRY[MySetting.CURRENT_LEVEL.Chapter_of_Level.Row_Special - 2, i];
			if (slot_Script.IsLock)
			{
				BoomReomved++;
				GameObject boom = slot_Script.transform.GetChild(0).gameObject;
				boom.transform.SetParent(MainPanel);
				lst_Boom.Remove(boom);
				Destroy_Boom(boom, i);
				slot_Script.IsLock = false;
				slot_Script.IsEmpty = true;
				isRemoved = true;
			}
		}
		if (isRemoved)
		{
			SortAgain();
		}
		else
		{
			bool isOver = false;
			GameObject slot_boom = null;
			// Ticking stops at the first bomb that reaches zero, so bombs after it in the list
			// keep their time that pass.
			for (int j = 0; j < lst_Boom.Count; j++)
			{
				GameObject boom = (GameObject)lst_Boom[j];
				boom.GetComponent<Boom_Item_Script>().DownTime();
				if (boom.GetComponent<Boom_Item_Script>().Time == 0)
				{
					isOver = true;
					slot_boom = boom.transform.parent.gameObject;
					break;
				}
			}
			if (isOver)
			{
				StartCoroutine(Action_GameOver(slot_boom));
			}
			else
			{
				base.Action_End_Check_Again();
			}
		}
	}

	public override bool Check_Finish_Level()
	{
		int Num_Win = int.Parse(MySetting.CURRENT_LEVEL.Condition_Win);
		if (BoomReomved >= Num_Win)
		{
			return true;
		}
		return false;
	}

	private IEnumerator Action_GameOver(GameObject slot_boom)
	{
		int row = slot_boom.GetComponent<Slot_Script>().getX;
		int col = slot_boom.GetComponent<Slot_Script>().getY;
		GameObject _item = slot_boom.transform.GetChild(0).gameObject;
		Object.Destroy(_item);
		int x = row;
		int x2 = row;
		int y = col;
		// With bounds x..x2 and y..y2 around the bomb, each step first splashes the four arm cells
		// on its row and column, then the whole rectangle except the track row. On an 8 by 8 board
		// with the bomb at (3,3), step one covers rows 2 to 4 and columns 2 to 4.
		int y2 = col;
		// The explosion grows one ring per step from the bomb's cell until it covers the board. X
		// is bounded by Height and Y by Width.
		do
		{
			x--;
			x2++;
			y--;
			y2++;
			if (x < 0)
			{
				x = 0;
			}
			if (x2 >= MySetting.CURRENT_LEVEL.Chapter_of_Level.Height)
			{
				x2 = MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - 1;
			}
			if (y < 0)
			{
				y = 0;
			}
			if (y2 >= MySetting.CURRENT_LEVEL.Chapter_of_Level.Width)
			{
				y2 = MySetting.CURRENT_LEVEL.Chapter_of_Level.Width - 1;
			}
			// The childCount tests skip cells already emptied by an earlier step.
			if (Params.MATRIX_BERRY[row, y].transform.childCount > 0)
			{
				StartCoroutine(RunAnimationWater(Params.MATRIX_BERRY[row, y].transform));
			}
			if (Params.MATRIX_BERRY[row, y2].transform.childCount > 0)
			{
				StartCoroutine(RunAnimationWater(Params.MATRIX_BERRY[row, y2].transform));
			}
			if (Params.MATRIX_BERRY[x, col].transform.childCount > 0)
			{
				StartCoroutine(RunAnimationWater(Params.MATRIX_BERRY[x, col].transform));
			}
			if (Params.MATRIX_BERRY[x2, col].transform.childCount > 0)
			{
				StartCoroutine(RunAnimationWater(Params.MATRIX_BERRY[x2, col].transform));
			}
			yield return new WaitForSeconds(0.1f);
			for (int i = x; i <= x2; i++)
			{
				for (int j = y; j <= y2; j++)
				{
					if (i != MySetting.CURRENT_LEVEL.Chapter_of_Level.Row_Special - 1 && Params.MATRIX_BERRY[i, j].transform.childCount > 0)
					{
						StartCoroutine(RunAnimationWater(Params.MATRIX_BERRY[i, j].transform));
					}
				}
			}
			yield return new WaitForSeconds(0.1f);
		}
		while (x > 0 || x2 < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - 1 || y > 0 || y2 < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width - 1);
		yield return new WaitForSeconds(1f);
		// The finish scene is loaded as a loss, and moves are blocked.
		Params.FINISH_STATUS = false;
		SceneManager.LoadScene("Scene_Finish");
		Control_Matrix_Script._LOCK_MOVE = true;
	}

	/// <summary>
	/// Removes the slot's item, then sends 10 Water copies toward random points within 0.6 units of
	/// the slot over 0.5 seconds. Each copy shrinks to a random scale between 0.01 and 0.05 over 2
	/// seconds, and OnComplete_Water_Anim destroys it when its move ends.
	/// </summary>
	private IEnumerator RunAnimationWater(Transform slot)
	{
		GameObject _item = slot.GetChild(0).gameObject;
		Object.Destroy(_item);
		Vector3 position = slot.position;
		yield return new WaitForSeconds(0f);
		float limit = 0.6f;
		for (int i = 0; i < 10; i++)
		{
			float x = UnityEngine.Random.Range(-limit, limit) + position.x;
			float y = UnityEngine.Random.Range(-limit, limit) + position.y;
			GameObject water = Object.Instantiate(Water, position, Quaternion.identity) as GameObject;
			float scale = UnityEngine.Random.Range(0.01f, 0.05f);
			iTween.MoveTo(water, iTween.Hash("x", x, "y", y, "time", 0.5f, "easetype", iTween.EaseType.linear, "oncomplete", "OnComplete_Water_Anim", "oncompletetarget", base.gameObject, "oncompleteparams", water));
			iTween.ScaleTo(water, iTween.Hash("x", scale, "y", scale, "time", 2f, "loop", iTween.LoopType.none));
		}
	}

	private void OnComplete_Water_Anim(GameObject water)
	{
		UnityEngine.Object.Destroy(water);
	}

	/// <summary>
	/// First moves the bomb onto the track cell in its own column. On_Complete_Move then starts the
	/// flight to the board.
	/// </summary>
	private void Destroy_Boom(GameObject special, int col)
	{
		Slot_Script slot_Script = Params.MATRIX_BERRY[MySetting.CURRENT_LEVEL.Chapter_of_Level.Row_Special - 1, col];
		iTween.MoveTo(special, iTween.Hash("position", slot_Script.gameObject.transform.position, "time", 0.3f, "easetype", iTween.EaseType.linear, "oncomplete", "On_Complete_Move", "oncompletetarget", base.gameObject, "oncompleteparams", special));
	}

	public void On_Complete_Move(GameObject special)
	{
		StartCoroutine(Complete_Move(special));
	}

	public IEnumerator Complete_Move(GameObject special)
	{
		yield return new WaitForSeconds(0.02f);
		iTween.MoveTo(special, iTween.Hash("position", Board_Condition.position, "time", 0.5f, "easetype", iTween.EaseType.linear));
		// The counter drops by one, clamped at zero, and the bomb is destroyed 0.4 seconds in,
		// before the 0.5 second flight finishes.
		yield return new WaitForSeconds(0.4f);
		int count = int.Parse(txtCondition.text);
		txtCondition.text = (((count - 1 > 0) ? (count - 1) : 0)).ToString();
		UnityEngine.Object.Destroy(special);
	}
}
