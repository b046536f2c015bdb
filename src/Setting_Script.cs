/*
 * Runs the settings panel: opening and closing slide it vertically with iTween and lock or unlock
 * board moves through Control_Matrix_Script._LOCK_MOVE. Its buttons toggle stored music settings,
 * open help or return to the menu. Public handlers take BaseEventData so they can be wired to UI
 * events, and callers may pass null.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class Setting_Script : MonoBehaviour {
	[SerializeField]
	private float Y_Move;
	private float Y_Start;
	[SerializeField]
	private GameObject Panel_Help;
	[SerializeField]
	private Sprite Background_Music_On;
	[SerializeField]
	private Sprite Background_Music_Off;
	[SerializeField]
	private Transform Main_Panel;
	[SerializeField]
	private GameObject Button_Background_Music;
	// Use this for initialization
	void Awake () 
	{
		// The closed position is fixed here; the open position Y_Move comes from the inspector.
		Y_Start = 10f;
		set_Sprite("Background_Music");
		set_Sprite("Music");
	}

	public void Open_Setting(BaseEventData data)
	{
		iTween.MoveTo(this.gameObject , iTween.Hash("y",Y_Move,"time" , 0.4f , "easetype" , iTween.EaseType.easeOutBack));
		// Locking stops Slot_Script from starting drags or drops while the panel is open.
		Control_Matrix_Script._LOCK_MOVE = true;
	}

	public void Close_Setting(BaseEventData data)
	{
		iTween.MoveTo(this.gameObject , iTween.Hash("y",Y_Start,"time" , 0.4f , "easetype" , iTween.EaseType.easeOutBack , "oncomplete" , "OnComplete_Close"));
		Control_Matrix_Script._LOCK_MOVE = false;
	}

	public void Turn_Off_On_Background_Music(BaseEventData data)
	{
		SoundManager.INSTANCE.Play_Stop_Action_UI();
		bool isContains = Player_Pref_Script.getBackgroundMusic();
		// Flips the stored setting and starts or stops whichever music belongs to the current
		// scene, judged by the scene name.
		if(isContains)
		{
			Player_Pref_Script.setBackgroundMuisc(-1);
			if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Scene_Menu")
			{
				SoundManager.INSTANCE.Play_Stop_Menu(false);
			}
			else
			{
				SoundManager.INSTANCE.Play_Stop_Back_Ground_Music(false);
			}
		}
		else
		{
			Player_Pref_Script.setBackgroundMuisc(1);
			if(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Scene_Menu")
			{
				SoundManager.INSTANCE.Play_Stop_Menu(true);
			}
			else
			{
				SoundManager.INSTANCE.Play_Stop_Back_Ground_Music(true);
			}
		}
		set_Sprite("Background_Music");
	}

	public void Turn_Off_On_Music(BaseEventData data)
	{
		SoundManager.INSTANCE.Play_Stop_Action_UI();
		bool isContains = Player_Pref_Script.getMusic();
		if(isContains)
		{
			Player_Pref_Script.setMuisc(-1);
		}
		else
		{
			Player_Pref_Script.setMuisc(1);
		}
		set_Sprite("Music");	
	}

	public void Open_Scene_First(BaseEventData data)
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Menu");
	}

	public void Turn_On_Help(BaseEventData data)
	{
		GameObject temp = Instantiate(Panel_Help , Vector3.zero , Quaternion.identity , Main_Panel) as GameObject;
		// Slides the panel closed faster than Close_Setting but leaves _LOCK_MOVE as it is.
		iTween.MoveTo(this.gameObject , iTween.Hash("y",Y_Start,"time" , 0.1f , "easetype" , iTween.EaseType.easeOutBack , "oncomplete" , "OnComplete_Close"));
	}

	private void set_Sprite(string starget)
	{
		// Only a default branch exists, so any argument refreshes the background-music button
		// sprite from the stored setting.
		switch(starget)
		{
		

		default  :

			bool isContains = Player_Pref_Script.getBackgroundMusic();
			if(isContains)
			{
				Button_Background_Music.GetComponent<Image>().sprite = Background_Music_On;
			}
			else
			{
				Button_Background_Music.GetComponent<Image>().sprite = Background_Music_Off;
			}


		break;
		}	
	}

	/// <summary>
	/// Named as the oncomplete target of the closing tweens; iTween calls it by name, so renaming
	/// it breaks that link.
	/// </summary>
	public void OnComplete_Close()
	{
	}
}
