/*
 * Runs a water mode: the locked special row becomes a water bar, water lines sit at cells given by
 * the level, and half of rows 1 to Height-1 start dirty. Removing a dirty berry sets a flag, and
 * the end-of-move check turns that flag into a rise. The lines animate and spawn drops, and the
 * first drop to land moves the water image up. A move with no dirty removal moves the image down
 * instead. After the water tween, dirt under the level is cleared and control returns to the base
 * end-of-move check.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class Chap_4 : Control_Matrix_Script
{

	public GameObject Panel_Water, Water_Line, ico_Water;
	public Sprite BackGround_WaterBar_1, BackGround_WaterBar_2, BackGround_WaterBar_3;
	private GameObject Water_Image;
	private float _Y;
	private float numWaterLine;
	private float Water_Level;
	private int _Condition;
	/// <summary>
	/// Dirty cells allowed per row that is not under water; Action_End_Add_Berry multiplies it by
	/// the count of dry rows.
	/// </summary>
	private int limit_dirty_in_row = 3;
	/// <summary>
	/// Keys of dirty cells, computed as x * Height + y; the stored value is always 1, so only the
	/// presence of a key matters.
	/// </summary>
	private Hashtable tbl_Dirty;
	/// <summary>
	/// Water lines keyed 0..n-1 in the order of the position table, so TurnOn_TurnOff_WaterLine can
	/// index them with a plain loop counter.
	/// </summary>
	private Hashtable tbl_Water_Line;
	private bool _Turn_On_Water, _bWater_Fall;

	public void OnLevelWasLoaded (int level)
	{
		base.OnLevelWasLoaded (level);

		// Both tables must exist before Init_Special, which fills them.
		tbl_Dirty = new Hashtable ();
		tbl_Water_Line = new Hashtable ();
		Init_Special ();
	}


	
	public override void Init_Special ()
	{

		for (int j = 0; j < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; j++) {
			// Each special-row cell is locked and given its own canvas with order 5, so it sorts
			// above the BOT canvas set to order 2 below.
			Params.MATRIX_BERRY [MySetting.CURRENT_LEVEL.Chapter_of_Level.Row_Special - 1, j].IsLock = true;
				
			Params.MATRIX_BERRY [MySetting.CURRENT_LEVEL.Chapter_of_Level.Row_Special - 1, j].gameObject.AddComponent<Canvas> ();

			Params.MATRIX_BERRY [MySetting.CURRENT_LEVEL.Chapter_of_Level.Row_Special - 1, j].gameObject.GetComponent<Canvas> ().overrideSorting = true;
				
			Params.MATRIX_BERRY [MySetting.CURRENT_LEVEL.Chapter_of_Level.Row_Special - 1, j].gameObject.GetComponent<Canvas> ().sortingOrder = 5;
				
			// The first and last columns take the end pieces of the bar and the rest take the
			// middle piece; with Width 1 only the first sprite is set.
			if (j == 0) {
				Params.MATRIX_BERRY [MySetting.CURRENT_LEVEL.Chapter_of_Level.Row_Special - 1, j].gameObject.GetComponent<Image> ().sprite = 
						BackGround_WaterBar_1;
				
			} else if (j == MySetting.CURRENT_LEVEL.Chapter_of_Level.Width - 1) {
				Params.MATRIX_BERRY [MySetting.CURRENT_LEVEL.Chapter_of_Level.Row_Special - 1, j].gameObject.GetComponent<Image> ().sprite = 
						BackGround_WaterBar_3;
				
			} else
				Params.MATRIX_BERRY [MySetting.CURRENT_LEVEL.Chapter_of_Level.Row_Special - 1, j].gameObject.GetComponent<Image> ().sprite = 
						BackGround_WaterBar_2;
				
		}


		Hashtable tb_Postion = MySetting.CURRENT_LEVEL.Table_Postion_Special ();

		if (tb_Postion.Count > 0) {
				
				
			// Number of water lines; half of it is the amount Water_Level changes on each move.
			numWaterLine = tb_Postion.Count;
				
			_Condition = (int)((MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - 1) / (numWaterLine * 0.5f));
				
			//********* Init Water_Line
			for (int i = 0; i < tb_Postion.Count; i++) {
				Hashtable _Postion = (Hashtable)tb_Postion [i];
					
				int x_Water = (int)_Postion ["X"];
				int y_Water = (int)_Postion ["Y"];
					
				GameObject Water = Instantiate (Water_Line, Params.MATRIX_BERRY [x_Water, y_Water].transform.position, Quaternion.identity, 
						Params.MATRIX_BERRY [x_Water, y_Water].transform) as GameObject;
				
				tbl_Water_Line.Add (i, Water);
			}
		}
			

		//********* Init Water_Panel
		Vector3 posInitWater = MainPanel.transform.position;
			
		posInitWater.y -= 0.5f;

		GameObject waterPanel = Instantiate (Panel_Water, posInitWater, Quaternion.identity, MainPanel) as GameObject;
			
		// The water image is the panel's first child; Water_Up_Down tweens it and Water_Fall aims
		// drops at it.
		Water_Image = waterPanel.transform.GetChild (0).gameObject;
			
		GameObject BOT = GameObject.Find ("BOT");
			
		Canvas c_BOT = BOT.AddComponent<Canvas> ();
			
		c_BOT.overrideSorting = true;
			
		c_BOT.sortingOrder = 2;

		_Y = Params.MATRIX_BERRY [MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - 1, 0].transform.position.y;

		int row = 0;

		// With Height 9 and Width 8 this seeds 8 * 8 / 2 = 32 dirty cells.
		row = (MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - 1) * MySetting.CURRENT_LEVEL.Chapter_of_Level.Width / 2;
			
			
		for (int i = 0; i < row; i++) {
			int x;
			int y;
			int hash;
			bool b = true;
				
			do {
				// Random.Range with ints excludes the max, so x runs from 1 to Height-1 and row 0
				// is never seeded.
				x = Random.Range (1, MySetting.CURRENT_LEVEL.Chapter_of_Level.Height);
					
				y = Random.Range (0, MySetting.CURRENT_LEVEL.Chapter_of_Level.Width);
					
				hash = x * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + y;
					
				// Redraws until the key is not in tbl_Dirty, since Init_Dirty uses Hashtable.Add,
				// which throws on a duplicate key.
				if (tbl_Dirty.Contains (hash)) {
					b = true;
				} else
					b = false;
			} while(b);

			Init_Dirty (x, y, hash);
		}
	}

	public override bool Action_Begin_Remove_Berry (GameObject berryRemove)
	{
		// Only dirty berries trigger water. Dropping the key keeps the cap in Action_End_Add_Berry
		// counting only live dirt. Always returns true.
		if (berryRemove.GetComponent<Berry_Script> ().myDirty != null) {
			_Turn_On_Water = true;
			Slot_Script s = berryRemove.transform.parent.GetComponent<Slot_Script> ();
			int hash = s.getX * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + s.getY;
			tbl_Dirty.Remove (hash);
		}
		return true;
	}


		public override void Action_End_Add_Berry(GameObject BerryAdd) {
		// The cap shrinks as the water rises: Height 9 with Water_Level 2.5 gives m = 6 (the cast
		// truncates 6.5) and maxDirty 18.
		int m = (int)(MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - Water_Level);
		int maxDirty = m * limit_dirty_in_row;
		int index_x = BerryAdd.transform.parent.GetComponent<Slot_Script>().getX;
		int index_y = BerryAdd.transform.parent.GetComponent<Slot_Script>().getY;
		int hash = index_x * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + index_y;
		
		if (tbl_Dirty.Count < maxDirty) {
			// Removing the key first keeps Init_Dirty's Add from throwing when a refilled cell
			// still holds an old key.
			if (tbl_Dirty.Contains(hash))
				tbl_Dirty.Remove(hash);
			
			Init_Dirty(index_x, index_y, hash);
			
		} else {
			// At the cap, Range(1, 5) yields 1 to 4, so a draw of 2 or 4 still adds dirt half the
			// time.
			int random = Random.Range(1, 5);
			if (random % 2 == 0) {
				if (tbl_Dirty.Contains(hash))
					tbl_Dirty.Remove(hash);
				
				Init_Dirty(index_x, index_y, hash);
				
			}
		}
	}


	public override void Action_End_Check_Again () {
		// numWaterLine is a float, so 3 lines change the level by 1.5. A rise is only recorded
		// here; the image moves when the first drop lands in On_Complete_Water_Fall.
		if (_Turn_On_Water) {
			Water_Level += numWaterLine / 2;
			_bWater_Fall = true;
			TurnOn_TurnOff_WaterLine (true);
		} else {
			Water_Level -= numWaterLine / 2;
			_bWater_Fall = false;
			Water_Up_Down (false);
		}
	}

	public override bool Check_Finish_Level ()
	{
		// Resets the dirt flag for the next move. A win needs Water_Level >= Height - 1, for
		// example 8 with Height 9.
		_Turn_On_Water = false;
		if (Water_Level / (MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - 1) >= 1) {
			return true;
		}
		return false;
	}


		private void Init_Dirty(int x, int y, int index) {
		Params.MATRIX_BERRY[x, y].transform.GetChild(0).GetComponent<Berry_Script>().InitDirty();
		
		tbl_Dirty.Add(index, 1);
	}
	
	private void Clear_Dirty_For_Berry() {
		// Clears the highest row indices, one row per whole water level: Water_Level 2.5 with
		// Height 9 covers rows 7 and 8.
		int row = (int)Water_Level;
		
		for (int i = MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - row; i < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; i++) {
			for (int j = 0; j < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; j++) {
				// An exception on a single cell, such as a slot with no child, is swallowed and
				// the scan goes on.
				try {
				Berry_Script berry = Params.MATRIX_BERRY [i, j].transform.GetChild(0).gameObject.GetComponent<Berry_Script> ();
				if (berry.myDirty != null) {
					// Uses the same key formula as Init_Dirty, so the matching entry is dropped.
					int hash = i * MySetting.CURRENT_LEVEL.Chapter_of_Level.Height + j;
					tbl_Dirty.Remove (hash);
					berry.Clear_Dirty ();
				}
				}
				catch{}

			}
		}
	}
	
	
	
	private void Water_Up_Down (bool _Up)
	{
		if (Water_Level >= 0) {

			Vector3 posInit;

			if (_Up) {
				posInit = Water_Image.transform.position;
				// Each step moves the image by numWaterLine * 0.33 world units, so 4 lines move it 1.32.
				posInit.y += numWaterLine * 0.33f;
			} else {
				posInit = Water_Image.transform.position;
				posInit.y -= numWaterLine * 0.33f;
			}

			Vector3 posInitWater = posInit;
				
			// Both directions tween for 0.4 s and report to oncomplete_Water_Up_Down; a rise waits
			// 0.2 s before it starts.
			if (_Up) {
				iTween.MoveTo (Water_Image, iTween.Hash ("position", posInitWater, "time", 0.4f, "easetype", iTween.EaseType.linear, 
						"oncomplete", "oncomplete_Water_Up_Down", "oncompletetarget", gameObject, "delay", 0.2f));
			} else {
				iTween.MoveTo (Water_Image, iTween.Hash ("position", posInitWater, "time", 0.4f, "easetype", iTween.EaseType.linear,
						"oncomplete", "oncomplete_Water_Up_Down", "oncompletetarget", gameObject));
			}
		} else {
				// A level below zero is clamped to 0 without moving the image, then the dirt
				// clearing and the base check run directly.
				Water_Level = 0;
				Clear_Dirty_For_Berry ();
				base.Action_End_Check_Again ();
			}
	}
	
	private void TurnOn_TurnOff_WaterLine (bool _On)
	{

		// Turning the lines on also starts one drop coroutine per line.
		for (int i = 0; i < tbl_Water_Line.Count; i++) {
				
			GameObject Water = (GameObject)tbl_Water_Line [i];
				
			if (_On) {
				Water.GetComponent<Animator> ().SetBool ("TurnOn", _On);

				StartCoroutine(Water_Fall(Water));
			}else
				Water.GetComponent<Animator> ().SetBool ("TurnOn", _On);
				
		}
	}
	
	IEnumerator Water_Fall (GameObject _water_Line)
	{
		int row = (int)Water_Level;
		// Drop batches: Width 8 at row 1 gives (8 - 1) * 6 = 42 batches of 5 drops, and any result
		// of 10 or less becomes 20.
		int limit = (MySetting.CURRENT_LEVEL.Chapter_of_Level.Width - row) * (5 + row);

		if(limit <= 10) {
			limit = 20;
		}

		// Drops fall faster as the water rises: row 2 gives 1.0 s, and from row 8 on the time is
		// floored at 0.2 s.
		float time = 1.3f - row * 0.15f;

		if(time <= 0.2f) time = 0.2f;

		Vector3 posInit = _water_Line.transform.position;
			
		Vector3 temp = Water_Image.transform.position;
			
		float temp_y = temp.y;
			
		for (int j = 0; j < limit; j++) {
			for (int i = 0; i < 5; i++) {
				// The target is read again for each drop, so drops aim 0.1 above the image's
				// current height, with x jittered up to 0.1 around the line.
				temp = Water_Image.transform.position;

				temp_y = temp.y;
					
				GameObject Water_Fall = Instantiate (ico_Water, posInit, Quaternion.identity) as GameObject;

				// Random 
				float x_limit = Random.Range(-0.1f, 0.1f);
				float x = _water_Line.transform.position.x;
				float y = _water_Line.transform.position.y;

				temp.x = x + x_limit;
					
				temp.y = temp_y + 0.1f;
					

				// Each drop passes itself as the completion parameter, so On_Complete_Water_Fall
				// can destroy it.
				iTween.MoveTo (Water_Fall, iTween.Hash ("position", temp, "time", time, "easetype", iTween.EaseType.linear, 
																			"oncomplete", "On_Complete_Water_Fall", "oncompletetarget", gameObject,
																			"oncompleteparams", Water_Fall));
			}
			// Yields after each batch of five, so spawning is spread across frames.
			yield return new WaitForSeconds (0.0005f);
		}
			
	}
	
	public void On_Complete_Water_Fall (GameObject water)
	{
		// Only the first drop to land while _bWater_Fall is set acts: it raises the water once and
		// turns the lines off. Every drop is destroyed.
		if (_bWater_Fall) {
			Water_Up_Down (true);
			_bWater_Fall = false;
			TurnOn_TurnOff_WaterLine (false);
		}
		
		Destroy (water);
	}
	

	public IEnumerator oncomplete_Water_Up_Down ()
	{
		// A short pause after the tween, then dirt under the new level is cleared and control goes
		// back to the base end-of-move check.
		yield return new WaitForSeconds(0.1f);
		Clear_Dirty_For_Berry ();
		base.Action_End_Check_Again ();
	}

	public void Water_Scroll(bool isScroll) {

	}

}
