/*
 * Spawns berry prefabs into board slots and records each slot in a shared Slot_Script grid indexed
 * [row, column]. A berry comes either from a level's fixed table or from a weighted random draw
 * over Params.TABLE_PERCENTAGE. While isCheck_Berry_While_Init is set, the random draw is repeated
 * until the berry would not line up three of a kind with slots already registered in that grid.
 */
using UnityEngine;
using System.Collections;

using UnityEngine.UI;

public class Berry_Init : MonoBehaviour {

	private GameObject[] arrayBerry;
	public static bool isCheck_Berry_While_Init;
	private Slot_Script[,] Matrix_Berry;

	/// <summary>
	/// Keeps the caller's array reference, so slots registered here also appear in the caller's
	/// Matrix_Berry.
	/// </summary>
	public Berry_Init(GameObject[] _arrayBerry , Slot_Script[,] _Matrix_Berry)
	{
		arrayBerry = _arrayBerry;
		Matrix_Berry = _Matrix_Berry;
	}

	// Create a random berry at slot (x , y)
	public GameObject InitBerry(int x , int y , Vector3 posInit , Transform parent , bool FixWithParent)
	{
		// The id is drawn before the berry exists, so slot (x, y) itself is not yet counted by the
		// neighbour check; ids are 1-based, hence id - 1 as the prefab index.
		int id = RandomBerry(x , y);
		if(parent != null)
		{
			GameObject berry = Instantiate(arrayBerry[id - 1] , posInit , Quaternion.identity , parent) as GameObject;
			// A slot is registered once; a later spawn into an already registered slot only adds a
			// berry object.
			if(Matrix_Berry[x,y] == null)
			{
				Slot_Script slot_ = parent.GetComponent<Slot_Script>();
				slot_.Init(x , y);
				Matrix_Berry[x,y] = slot_;
				Matrix_Berry[x,y].IsEmpty = false;
			}
			return berry;
		}

		// With no parent the berry stands alone and no slot is registered.
		GameObject temp = Instantiate(arrayBerry[id - 1] , posInit , Quaternion.identity) as GameObject;
		return temp;
	}

	// Create the berry given by the level table at slot (x , y)
	public GameObject InitBerry(int x , int y , int[,] array_berry_init , System.Collections.Hashtable tbl_berry , Vector3 posInit , Transform parent)
	{
		int key = array_berry_init[x,y];
		GameObject prefab = (GameObject)tbl_berry[key];
		GameObject berry = Instantiate(prefab , posInit , Quaternion.identity , parent) as GameObject;
		if(Matrix_Berry[x,y] == null)
		{
			Slot_Script slot_ = parent.GetComponent<Slot_Script>();
			slot_.Init(x , y);
			Matrix_Berry[x,y] = slot_;
			Matrix_Berry[x,y].IsEmpty = false;
		}
		return berry;
	}

	private int RandomBerry(int x , int y)
	{
		int id;
		if(isCheck_Berry_While_Init)
		{
			while(true)
			{
				// Each draw picks a key in 0..Max_Percent-1, so a berry id that owns more keys
				// comes up more often.
				int valueRandom = Random.Range(0 , Params.Max_Percent);
				id = (int)Params.TABLE_PERCENTAGE[valueRandom];
				if(CheckAllowInit(id , x , y))
				{
					return id;
				}
			}
		}

		int value = Random.Range(0 , Params.Max_Percent);
		id = (int)Params.TABLE_PERCENTAGE[value];
		return id;
	}

	// Don't allow a berry that makes a row of three at init
	private bool CheckAllowInit(int id , int x , int y)
	{
		int count = 0;
		// Left and right share one count, so one match at x - 1 plus one at x + 1 also gives 2 and
		// rejects the id, as the new berry would sit in the middle of three.
		countItemForDirect(id , x - 1 , y , -1 , 0 , ref count);
		if(count >= 2)
		{
			return false;
		}

		countItemForDirect(id , x + 1 , y , 1 , 0 , ref count);
		if(count >= 2)
		{
			return false;
		}

		// Rows and columns are counted apart.
		count = 0;
		countItemForDirect(id , x , y - 1 , 0 , -1 , ref count);
		if(count >= 2)
		{
			return false;
		}

		countItemForDirect(id , x , y + 1 , 0 , 1 , ref count);
		if(count >= 2)
		{
			return false;
		}

		return true;
	}

	private void countItemForDirect(int id , int x , int y , int xDirect , int yDirect , ref int count)
	{
		// Walks one direction until it leaves the board, reaches an unregistered slot or meets
		// another id; an empty slot reports -10 and so ends the walk.
		if(x >= 0 && y >= 0 
		   && x < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height 
		   && y < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width 
		   && Matrix_Berry[x,y] != null 
		   && Matrix_Berry[x,y].getID == id)
		{
			count++;
			countItemForDirect(id , x + xDirect , y + yDirect , xDirect , yDirect , ref count);
		}
	}
}
