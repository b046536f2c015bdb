/*
 * Builds the play scene for the level in LEVEL_LOAD. Awake turns on the no-three-in-a-row rule for
 * spawning, resets drag state and unlocks moves, then reads the level, spawns its chapter prefab,
 * builds the random berry weight table and fills the board. The order matters because
 * Init_Table_Percent_Random_Berry and CreateMatrix both read MySetting.CURRENT_LEVEL, and the
 * spawner draws from Params.TABLE_PERCENTAGE. The filled grid is then published as
 * Params.MATRIX_BERRY for other scripts, and at run time only the Escape key is watched.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class Scene_1_Manager : MonoBehaviour {

	[SerializeField]
	private Text txtLevel;

	//Tile
	[SerializeField]
	private GameObject tile_1;
	[SerializeField]
	private GameObject tile_2;
	[SerializeField]
	private GameObject tile_3;

	[SerializeField]
	private GameObject Panel_Matrix;
	[SerializeField]
	private GameObject Panel_Setting;
	[SerializeField]
	private GameObject LifeOfPlayer;


	[SerializeField]
	private GameObject[] arrayBerry;
	private Slot_Script[,] Matrix_Berry;

	/// <summary>
	/// Level number chosen before this scene loads; 0 means none was set, and Load_Level then
	/// returns to the menu. The finish scene raises it for the next level.
	/// </summary>
	public static int LEVEL_LOAD;

	#region Create Chapter
	[SerializeField]
	private GameObject Chap1;
	[SerializeField]
	private GameObject Chap2;
	[SerializeField]
	private GameObject Chap3;
	[SerializeField]
	private GameObject Chap4;
	[SerializeField]
	private GameObject Chap5;
	[SerializeField]
	private GameObject Chap6;
	[SerializeField]
	private GameObject Chap7;
	[SerializeField]
	private GameObject Chap8;
	[SerializeField]
	private GameObject Chap9;
	[SerializeField]
	private GameObject Chap10;
	[SerializeField]
	private GameObject Chap11;
	[SerializeField]
	private GameObject Chap12;
	[SerializeField]
	private GameObject Chap13;
	[SerializeField]
	private GameObject Chap14;
	[SerializeField]
	private GameObject Chap15;
	[SerializeField]
	private GameObject Chap16;
	[SerializeField]
	private GameObject Chap17;
	[SerializeField]
	private GameObject Chap18;
	[SerializeField]
	private GameObject Chap19;
	[SerializeField]
	private GameObject Chap20;
	[SerializeField]
	private GameObject Chap21;
	[SerializeField]
	private GameObject Chap22;
	#endregion

	void Awake()
	{
		// Set before Load_Level so every random berry spawned while the board fills is checked for
		// matches.
		Berry_Init.isCheck_Berry_While_Init = true;
		Load_Level();

		SoundManager.INSTANCE.Play_Stop_Back_Ground_Music(true);

	}

	// Use this for initialization
	void Start () 
	{
		LifeOfPlayer.GetComponent<LifeOfPlayer_Script>().setLife();
		Panel_Setting.SetActive(false);
	}
	
	// Update is called once per frame
	void Update()
	{
		// Escape opens the same settings panel as its button, passing no event data, which also
		// locks board moves.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			Panel_Setting.SetActive(true);
			Panel_Setting.GetComponent<Setting_Script>().Open_Setting(null);
		}

	}

	//Step 1 :
	void Load_Level()
	{
		//Make sure freeze matrix
		Control_Matrix_Script._LOCK_MOVE = false;

		// Static fields keep their values across scene loads, so a drag/drop pair left from a
		// previous round is cleared here.
		Slot_Script.BERRY_DRAG = null;
		Slot_Script.BERRY_DROP = null;

		if(LEVEL_LOAD == 0)
		{
			UnityEngine.SceneManagement.SceneManager.LoadScene("Scene_Menu");
		}
		else
		{
			txtLevel.text = "Level " + LEVEL_LOAD;
			Init_Level();
		}
	}

	//Step 2 :
	//Listen level in above and then slot berry will be create , that's mean function apply playing
	void Init_Level()
	{
		Read_Level_Json_Script json = new Read_Level_Json_Script("Level");
		Level level = json.Load_Setting_Level(LEVEL_LOAD);

		// If the level cannot be read, nothing is built and the board stays empty.
		if(level != null)
		{
			// Load manager chapter of level for polish
			Load_Manager_Chapter();

			// Must be set before the two calls below, which read the level's tables and board
			// size.
			MySetting.CURRENT_LEVEL = level;
			Init_Table_Percent_Random_Berry();
			CreateMatrix();
			Params.MATRIX_BERRY = Matrix_Berry;
		}
	}

	void Init_Table_Percent_Random_Berry()
	{
		// Maps keys 0..Max_Percent-1 to berry ids: an id with count n receives n distinct random
		// keys. For example, if Max_Percent were 100 and the level gave id 1 a count of 30, about
		// 30 in 100 draws in RandomBerry would yield id 1. The counts must add up to at most
		// Max_Percent, or the retry loop finds no free key.
		Params.TABLE_PERCENTAGE = new System.Collections.Hashtable();

		System.Collections.Hashtable table = MySetting.CURRENT_LEVEL.Table_Percent_Random_Berry();
		foreach(System.Collections.DictionaryEntry tmp in table)
		{
			int key = (int)(tmp.Key);
			int count = (int)(tmp.Value);

			for(int i = 0 ; i < count ; i++)
			{
				bool isNotMatch = true;
				while(isNotMatch)
				{
					int valueRandom = Random.Range(0,Params.Max_Percent);
					if(!Params.TABLE_PERCENTAGE.ContainsKey(valueRandom))
					{
						Params.TABLE_PERCENTAGE.Add(valueRandom,key);
						isNotMatch = false;
					}
				}
			}			
		}

		foreach(System.Collections.DictionaryEntry child in Params.TABLE_PERCENTAGE)
		{
			Debug.Log(child.Key + " - " + child.Value);
		}
	}

	void Load_Manager_Chapter()
	{
		// Four levels per chapter: levels 1-4 give 0 (Chap1), level 5 gives 1 (Chap2), level 88
		// gives 21 (Chap22); higher levels match no case and spawn no chapter.
		int chapter = (LEVEL_LOAD - 1) / 4;

		switch(chapter)
		{
			case 0:
				Instantiate(Chap1 , Vector3.zero , Quaternion.identity);
				break;
			case 1:
				Instantiate(Chap2 , Vector3.zero , Quaternion.identity);
				break;
			case 2:
				Instantiate(Chap3 , Vector3.zero , Quaternion.identity);
				break;
			case 3:
				Instantiate(Chap4 , Vector3.zero , Quaternion.identity);
				break;
			case 4:
				Instantiate(Chap5 , Vector3.zero , Quaternion.identity);
				break;
			case 5:
				Instantiate(Chap6 , Vector3.zero , Quaternion.identity);
				break;
			case 6:
				Instantiate(Chap7 , Vector3.zero , Quaternion.identity);
				break;
			case 7:
				Instantiate(Chap8 , Vector3.zero , Quaternion.identity);
				break;
			case 8:
				Instantiate(Chap9 , Vector3.zero , Quaternion.identity);
				break;
			case 9:
				Instantiate(Chap10 , Vector3.zero , Quaternion.identity);
				break;
			case 10:
				Instantiate(Chap11 , Vector3.zero , Quaternion.identity);
				break;
			case 11:
				Instantiate(Chap12 , Vector3.zero , Quaternion.identity);
				break;
			case 12:
				Instantiate(Chap13 , Vector3.zero , Quaternion.identity);
				break;
			case 13:
				Instantiate(Chap14 , Vector3.zero , Quaternion.identity);
				break;
			case 14:
				Instantiate(Chap15 , Vector3.zero , Quaternion.identity);
				break;
			case 15:
				Instantiate(Chap16 , Vector3.zero , Quaternion.identity);
				break;
			case 16:
				Instantiate(Chap17 , Vector3.zero , Quaternion.identity);
				break;
			case 17:
				Instantiate(Chap18 , Vector3.zero , Quaternion.identity);
				break;
			case 18:
				Instantiate(Chap19 , Vector3.zero , Quaternion.identity);
				break;
			case 19:
				Instantiate(Chap20 , Vector3.zero , Quaternion.identity);
				break;
			case 20:
				Instantiate(Chap21 , Vector3.zero , Quaternion.identity);
				break;
			case 21:
				Instantiate(Chap22 , Vector3.zero , Quaternion.identity);
				break;
		}
	}

	//Last Step :
	void CreateMatrix()
	{
		//Read and show berry when play in level
		int[,] array_berry_init = MySetting.CURRENT_LEVEL.Table_Berry_Init();
		// Stays null when the level has no fixed layout; every berry is then drawn at random.
		System.Collections.Hashtable tbl_berry = null;
		if(array_berry_init != null)
		{
			// Setting berry key --> berry object
			// Ex 	key value 
			// 		1 - Berry 1, 2 - Berry 4, 3 - Berry 5, 4 - Berry 2, 5 - Berry 3 
			tbl_berry = new System.Collections.Hashtable();
			// Each key 1..N takes a different prefab, since a draw is retried while that prefab is
			// already a value; the result is a random permutation, so one fixed layout shows
			// different berry kinds from play to play.
			for(int i = 0 ; i < arrayBerry.Length ; i++)
			{
				bool isNotMatch = true;
				while(isNotMatch)
				{
					int randomCurrent = Random.Range(0,arrayBerry.Length);
					if(!tbl_berry.ContainsValue(arrayBerry[randomCurrent]))
					{
						tbl_berry.Add(i+1 , arrayBerry[randomCurrent]);
						isNotMatch = false;
					}
				}
			}
		}

		Matrix_Berry = new Slot_Script[MySetting.CURRENT_LEVEL.Chapter_of_Level.Height , MySetting.CURRENT_LEVEL.Chapter_of_Level.Width];
		for(int i = 0 ; i < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height ; i++)
		{
			for(int j = 0 ; j < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width ; j++)
			{
				Matrix_Berry[i,j] = null;
			}
		}


		//Init Berry
		Berry_Init berry = new Berry_Init(arrayBerry , Matrix_Berry);
		// count runs across the whole board, not per row, so with an odd Width the tiles form a
		// checkerboard, while with an even Width such as 8 each row starts on the same tile and
		// the two tiles form columns.
		int count = 0;
		System.Collections.Hashtable table_postion_special = MySetting.CURRENT_LEVEL.Table_Postion_Special();
		for(int i = 0 ; i < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height ; i++)
		{
			for(int j = 0 ; j < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width ; j++)
			{
				GameObject temp;
				if(MySetting.CURRENT_LEVEL.Chapter_of_Level.Background_Slot)
				{
					if(count % 2 == 0)
					{
						temp = Instantiate(tile_1 , Panel_Matrix.transform.position , Quaternion.identity , Panel_Matrix.transform) as GameObject;
					}
					else
					{
						temp = Instantiate(tile_2 , Panel_Matrix.transform.position , Quaternion.identity , Panel_Matrix.transform) as GameObject;
					}
				}
				else
				{
					temp = Instantiate(tile_3 , Panel_Matrix.transform.position , Quaternion.identity , Panel_Matrix.transform) as GameObject;
				}

				count++;

				// Row_Special is 1-based: with Row_Special 3, row index 2 gets no berry; with 0 no
				// row is skipped.
				if(i != MySetting.CURRENT_LEVEL.Chapter_of_Level.Row_Special - 1)
				{
					if(array_berry_init != null)
					{
						// Fixed layout: the level's key for this cell picks the prefab through the
						// shuffled table, with no match check.
						berry.InitBerry(i,j , array_berry_init , tbl_berry , temp.transform.position,temp.transform);
					}
					else
					{
						berry.InitBerry(i,j , temp.transform.position,temp.transform , true);
					}
				}
				else
				{
					// The skipped row still gets a registered slot, so every cell of the grid is
					// filled in.
					Slot_Script slot_ = temp.GetComponent<Slot_Script>();
					slot_.Init(i,j);
					Matrix_Berry[i,j] = slot_;
				}

			}
		}
	}


}
