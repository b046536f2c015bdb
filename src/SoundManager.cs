using UnityEngine;

public class SoundManager : MonoBehaviour {

	public static SoundManager INSTANCE;

	//Music
	[SerializeField]
	private AudioSource Back_Ground_Music;
	[SerializeField]
	private AudioSource Menu_Music;

	//Effect
	[SerializeField]
	private AudioSource Effect_Source;
	[SerializeField]
	private AudioClip Berry_Move;
	[SerializeField]
	private AudioClip Berry_Move_Basket;
	[SerializeField]
	private AudioClip Berry_Move_Out;
	[SerializeField]
	private AudioClip Leaf_Fall;
	[SerializeField]
	private AudioClip Action_UI;
	[SerializeField]
	private AudioClip Win_Level;

	void Awake()
	{
		// One manager lives across the scenes; a later copy removes itself.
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

	#region Music
	public void Play_Stop_Back_Ground_Music(bool isPlay)
	{
		Play_Stop(Back_Ground_Music, Menu_Music, isPlay);
	}

	public void Play_Stop_Menu(bool isPlay)
	{
		Play_Stop(Menu_Music, Back_Ground_Music, isPlay);
	}

	/// <summary>
	/// Starts the track (and stops the other one) only while the background music setting is on;
	/// stopping always works.
	/// </summary>
	void Play_Stop(AudioSource music, AudioSource other, bool isPlay)
	{
		if(!isPlay)
		{
			music.Stop();
		}
		else if(Player_Pref_Script.getBackgroundMusic())
		{
			other.Stop();
			if(!music.isPlaying)
			{
				music.loop = true;
				music.Play();
			}
		}
	}
	#endregion

	#region Effect
	public void Play_Berry_Move()
	{
		Play_Effect(Berry_Move);
	}

	public void Play_Berry_Move_Basket()
	{
		Play_Effect(Berry_Move_Basket);
	}

	public void Play_Berry_Move_Out()
	{
		Play_Effect(Berry_Move_Out);
	}

	public void Play_Leaf_Fall()
	{
		Play_Effect(Leaf_Fall);
	}

	public void Play_Stop_Action_UI()
	{
		Play_Effect(Action_UI);
	}

	public void Play_Win_Level()
	{
		Play_Effect(Win_Level);
	}

	// Effects sound only while the music setting is on.
	void Play_Effect(AudioClip clip)
	{
		if(Player_Pref_Script.getMusic())
		{
			Effect_Source.PlayOneShot(clip);
		}
	}
	#endregion
}
