using UnityEngine;
using AdNetwork;

public class StartApp_Script : MonoBehaviour {

	public static StartApp_Script INSTANCE;

	// The boards that offer five turns for a video: the menu's and the finish scene's.
	static string[] BOARD_NAMES = { "Board_Dialog_Out_Turn", "Board_Dialog_Get_Turn" };
	// The lives label, where the scene has one.
	const string LIFE_OF_PLAYER = "LifeOfPlayer";

	void Awake()
	{
		if(INSTANCE == null)
		{
			INSTANCE = this;
			DontDestroyOnLoad(this.gameObject);
		}
		else
		{
			Destroy(this.gameObject);
		}
	}

	public void Show_Videos()
	{
		RewardedVideo.Show(OnVideo_Closed);
	}

	/// <summary>
	/// A video watched to its end gives five turns, shown on the board that asked and on the
	/// lives label.
	/// </summary>
	void OnVideo_Closed(bool isCompleted)
	{
		if(!isCompleted)
		{
			return;
		}
		Player_Pref_Script.IncreaseLifeOfPlayer(5);

		foreach(string name_board in BOARD_NAMES)
		{
			GameObject board = GameObject.Find(name_board);
			if(board != null && board.GetComponent<BoardMessenger_Script>() != null)
			{
				board.GetComponent<BoardMessenger_Script>().set_Turn_Received(5);
			}
		}

		GameObject life = GameObject.Find(LIFE_OF_PLAYER);
		if(life != null && life.GetComponent<LifeOfPlayer_Script>() != null)
		{
			life.GetComponent<LifeOfPlayer_Script>().setLife();
		}
	}
}
