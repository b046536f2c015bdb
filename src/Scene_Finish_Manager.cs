/*
 * Shows the win or loss panel after a round according to Params.FINISH_STATUS and handles the
 * panels' buttons, which change stored lives, record progress and load the next scene.
 */
using UnityEngine;

public class Scene_Finish_Manager : MonoBehaviour {

	public GameObject Panel_Win;
	public GameObject Panel_Lost;
	public GameObject Board_Dialog_Get_Turn;

	// Use this for initialization
	void Awake () 
	{
		if(Params.FINISH_STATUS == true)
		{
			int level = Player_Pref_Script.getLevel();

			//Save game complete
			Player_Pref_Script.IncreaseLifeOfPlayer(1);
			
			// Progress only moves forward: replaying an older level never lowers the stored level.
			if(level < Scene_1_Manager.LEVEL_LOAD + 1)
			{
				Player_Pref_Script.setLevelFinish(Scene_1_Manager.LEVEL_LOAD + 1);
			}

			Panel_Win.SetActive(true);
			Panel_Lost.SetActive(false);
		}
		else
		{
			Panel_Win.SetActive(false);
			Panel_Lost.SetActive(true);
		}
	}

	// Use this for initialization
	void Start () 
	{
		Board_Dialog_Get_Turn.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	#region Call button in win panel
	public void Next_Level()
	{
		Scene_1_Manager.LEVEL_LOAD ++;

		Player_Pref_Script.DiminishLifeOfPlayer(1);

		// For example, with Max_Level 30, finishing level 28 loads level 29, but after level 29
		// LEVEL_LOAD becomes 30 and the menu loads.
		if(Params.Max_Level > Scene_1_Manager.LEVEL_LOAD)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_1");
		}
		else
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Menu");
		}
	}
	#endregion

	//Call botton in lost panel
	#region Call button in lost panel
	public void Replay()
	{
		int life = Player_Pref_Script.getLifeOfPlayer();
		// With no lives left, the get-turn dialog is shown instead of replaying.
		if(life <= 0)
		{
			Board_Dialog_Get_Turn.SetActive(true);
		}
		else
		{
			Player_Pref_Script.DiminishLifeOfPlayer(1);
			UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_1");
		}

	}

	public void Menu()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Menu");
	}
	#endregion
}
