/*
 * Runs a snow and ice mode: cells given by the level start as locked snow berries, the special row
 * is locked, and the grid image is made transparent to reveal a hidden background. Before each
 * check pass, snow cells that are not locked get locked and recorded in tbl_Snow. After the pass,
 * recorded snow turns to ice when the cell at the next row index is not snow or is the special
 * row. Removing an ice berry counts toward _Mission, parsed from the level's win condition, and
 * the level is won once that count is reached.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Chap_5 : Control_Matrix_Script
{
		public GameObject _Background;
		/// <summary>
		/// Snow cells locked in the current pass, keyed i * Width + j; emptied after each end check
		/// and in Check_Finish_Level.
		/// </summary>
		private Hashtable tbl_Snow;
		private int _Mission, _Count_Finish;

		public void OnLevelWasLoaded (int level)
		{
				base.OnLevelWasLoaded (level);

				tbl_Snow = new Hashtable ();
				Init_Special ();
		}

		public override void Init_Special ()
		{

				for (int j = 0; j < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; j++) {
						Params.MATRIX_BERRY [MySetting.CURRENT_LEVEL.Chapter_of_Level.Row_Special - 1, j].IsLock = true;
				}


				Hashtable tb_Postion = MySetting.CURRENT_LEVEL.Table_Postion_Special ();
				int length = tb_Postion.Count;
				// int.Parse throws if Condition_Win is not a whole number.
				_Mission = int.Parse (MySetting.CURRENT_LEVEL.Condition_Win);
				for (int j = 0; j < length; j++) {
						Hashtable _Postion = (Hashtable)tb_Postion [j];

						int x_snow = (int)_Postion ["X"];
						int y_snow = (int)_Postion ["Y"];

						Params.MATRIX_BERRY [x_snow, y_snow].transform.GetChild(0).gameObject.GetComponent<Berry_Script>().InitSnow();
						// While they stay locked, seeded snow cells are not recorded by
						// Unlock_And_Clock_Special, which records only unlocked snow.
						Params.MATRIX_BERRY [x_snow, y_snow].IsLock = true;

						Berry_Script berry = Params.MATRIX_BERRY [x_snow, y_snow].transform.GetChild(0).gameObject.GetComponent<Berry_Script>();
				}

				GameObject matrix_sub = GameObject.Find ("MATRIX");

				Color black = matrix_sub.GetComponent<Image> ().color;
				// Alpha 0 hides the MATRIX image so the background activated below stays visible.
				black.a = 0;
				matrix_sub.GetComponent<Image> ().color = black;


				_Background = GameObject.Find("Slot_Hiden_All").gameObject.GetComponent<Slot_Hiden_All_Script>()._BackGround_Hiden;
				_Background.SetActive(true);
		}

		public override bool Action_Begin_Remove_Berry (GameObject berryRemove)
		{
			// Each removed berry that has ice adds one to the win count.
			if (berryRemove.GetComponent<Berry_Script> ().myIce != null) {
				_Count_Finish ++;
				
			}
			return true;
		}

		public override void Action_End_Check_Again ()
		{
				// Converts recorded snow outside the special row, clears the table and starts
				// CheckWinAgain in place of the base check. With nothing recorded, the base check
				// runs.
				if (tbl_Snow.Count > 0) {
						for (int i = 0; i < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; i++) {
								for (int j = 0; j < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; j++) {
										if (i != (MySetting.CURRENT_LEVEL.Chapter_of_Level.Row_Special - 1)) {
												int hash = i * MySetting.CURRENT_LEVEL.Chapter_of_Level.Width + j;
												if (tbl_Snow.ContainsKey (hash)) {
														Check_Change_Snow_To_Ice (i, j);
												}
										}	
								}
						}

						tbl_Snow.Clear ();

						StartCoroutine (CheckWinAgain ());
				} else
						base.Action_End_Check_Again ();
		}

		public override void Action_Begin_Check_Again ()
		{
				Unlock_And_Clock_Special ();
		}

		public override bool Check_Finish_Level ()
		{
				tbl_Snow.Clear ();
				// One move can clear more ice than the count still needed.
				if(_Count_Finish >= _Mission) {
					return true;
				}
				return false;
		}


		private void Unlock_And_Clock_Special ()
		{
				for (int i = 0; i < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height; i++) {
						if (i != (MySetting.CURRENT_LEVEL.Chapter_of_Level.Row_Special - 1)) {
								for (int j = 0; j < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width; j++) {
										GameObject berrytemp = Params.MATRIX_BERRY [i, j].transform.GetChild (0).gameObject;
										// Berries that are not snow, or that have no children, are
										// unlocked. Snow cells that are already locked are left
										// alone, so each one is recorded once per lock.
										if (berrytemp.transform.childCount > 0) {
												if (berrytemp.GetComponent<Berry_Script> ().isSnow) {
														if (!Params.MATRIX_BERRY [i, j].IsLock) {
																int hash = i * MySetting.CURRENT_LEVEL.Chapter_of_Level.Width + j;
																Params.MATRIX_BERRY [i, j].IsLock = true;
																tbl_Snow.Add (hash, berrytemp);
														}
												} else
														Params.MATRIX_BERRY [i, j].IsLock = false;
										} else
												Params.MATRIX_BERRY [i, j].IsLock = false;
								}
						}
				}
		}

		private void Check_Change_Snow_To_Ice (int i, int j)
		{
				int topRow = i + 1;
				Berry_Script myBerry = Params.MATRIX_BERRY [i, j].gameObject.transform.GetChild (0).gameObject.GetComponent<Berry_Script> ();
				Berry_Script topBerry = null;

				// When the next row is the special row, topBerry stays null and the cell converts
				// on its own.
				if (topRow != (MySetting.CURRENT_LEVEL.Chapter_of_Level.Row_Special - 1)) 
						topBerry = Params.MATRIX_BERRY [topRow, j].gameObject.transform.GetChild (0).gameObject.GetComponent<Berry_Script> ();

				if (myBerry.isSnow) {
						// Converting unlocks the cell. The berry at row i + 1 is iced as well and
						// unlocked, and if its InitIce returns true the target _Mission rises by
						// one.
						if (topBerry == null || !topBerry.isSnow) {
								myBerry.InitIce ();
								Params.MATRIX_BERRY [i, j].IsLock = false;
								if (topBerry != null) {
										if (topBerry.InitIce ()) {
												_Mission ++;
										}

										Params.MATRIX_BERRY [i + 1, j].IsLock = false;
								}
						}
				}
		}
}
