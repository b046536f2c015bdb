/*
 * Moves a snail object across the board by swapping it, one cell at a time, with the berry in the
 * neighbouring slot. It keeps its own [row, column] in xCurrent and yCurrent and its heading in
 * my_Angle, and marks the slot it occupies IsLock so players cannot drag from it. Crawl walks
 * toward a target cell, Crawl_Next takes one step along the heading and turns at the edge or when
 * blocked, and the Rotation methods set the heading. Slots are found through Params.MATRIX_BERRY,
 * so the board must be built first.
 */
using UnityEngine;
using System.Collections;

public class Snail_Script : MonoBehaviour {
	private int xCurrent;
	private int yCurrent;

	private float my_Angle;

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}

	/// <summary>
	/// Must match the slot the snail is parented to, since steps are computed from these numbers
	/// but carried out on the parent transform.
	/// </summary>
	public void Init(int x , int y)
	{
		xCurrent = x;
		yCurrent = y;
	}

	public float My_Angle
	{
		get{return my_Angle;}
	}

	public IEnumerator Crawl(int xPos , int yPos)
	{
		int xMove = xCurrent;
		int yMove = yCurrent;

		bool isMove = true;
		// Rows are closed first, then columns: from (3, 2) to (1, 4) the steps are (2, 2), (1, 2),
		// (1, 3), (1, 4).
		if(xPos == xCurrent)
		{
			if(yCurrent > yPos)
			{
				yMove--;
			}
			else if(yCurrent < yPos)
			{
				yMove++;
			}
			else
			{
				isMove = false;
			}
		}
		else if(xCurrent > xPos)
		{
			xMove--;
		}
		else if(xCurrent < xPos)
		{
			xMove++;
		}
		else
		{
			isMove = false;
		}

		if(isMove)
		{
			GameObject _Slot_Move = Params.MATRIX_BERRY[xMove , yMove].gameObject;
			GameObject _Slot_Current = this.gameObject.transform.parent.gameObject;
			GameObject item = _Slot_Move.transform.GetChild(0).gameObject;

			// Only a berry is swapped; any other occupant ends the walk.
			if(item.tag != null && item.tag == "BerryItem")
			{	
				Vector3 pos_1 = _Slot_Current.transform.position;
				Vector3 pos_2 = _Slot_Move.transform.position;
				
				iTween.MoveTo(this.gameObject , iTween.Hash("position" , pos_2 , "time" , 0.4f , "easetype" , iTween.EaseType.easeOutExpo));
				iTween.MoveTo(item , iTween.Hash("position" , pos_1 , "time" , 0.4f , "easetype" , iTween.EaseType.easeOutExpo));
				
				this.gameObject.transform.SetParent(_Slot_Move.transform);
				item.transform.SetParent(_Slot_Current.transform);
				
				xCurrent = xMove;
				yCurrent = yMove;
				
				_Slot_Current.GetComponent<Slot_Script>().IsLock = false;
				_Slot_Move.GetComponent<Slot_Script>().IsLock = true;
				
				// Waits for the 0.4 s tween, then starts the next step as a new coroutine until
				// the target is reached.
				yield return new WaitForSeconds(0.4f);

				StartCoroutine(Crawl(xPos , yPos));
			}
		}
	}

	public void Crawl_Next()
	{
		int xMove = xCurrent;
		int yMove = yCurrent;
	
		bool isStop = false;
		// Headings: -360 lowers the row, -180 raises it, -90 raises the column and any other value
		// lowers it; steps stay inside rows 1..Height-2 and columns 1..Width-2.
		if(my_Angle == -360f)
		{
			if(xMove > 1)
			{
				xMove--;
			}

			if(xMove == 1)
			{
				isStop = true;
			}
		}
		else if(my_Angle == -180f)
		{
			// For example, with Height 9 and the snail at row 6, it steps to 7, which equals
			// Height - 2, so it turns after this step.
			if(xMove < MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - 2)
			{
				xMove++;
			}
			
			if(xMove == MySetting.CURRENT_LEVEL.Chapter_of_Level.Height - 2)
			{
				isStop = true;
			}
		}
		else if(my_Angle == -90f)
		{
			if(yMove < MySetting.CURRENT_LEVEL.Chapter_of_Level.Width - 2)
			{
				yMove++;
			}
			
			if(yMove == MySetting.CURRENT_LEVEL.Chapter_of_Level.Width - 2)
			{
				isStop = true;
			}
		}
		else
		{
			if(yMove > 1)
			{
				yMove--;
			}
			
			if(yMove == 1)
			{
				isStop = true;
			}
		}


		// If the snail already stood at the limit, the target is its own slot, and that slot's
		// first child may be the snail itself.
		GameObject _Slot_Move = Params.MATRIX_BERRY[xMove , yMove].gameObject;
		GameObject _Slot_Current = this.gameObject.transform.parent.gameObject;
		GameObject item = _Slot_Move.transform.GetChild(0).gameObject;

		if(item.tag != null && item.tag == "BerryItem")		// If slot next of snail , it is berry
		{					
			Vector3 pos_1 = _Slot_Current.transform.position;
			Vector3 pos_2 = _Slot_Move.transform.position;
			
			iTween.MoveTo(this.gameObject , iTween.Hash("position" , pos_2 , "time" , 0.4f , "easetype" , iTween.EaseType.easeOutExpo));
			iTween.MoveTo(item , iTween.Hash("position" , pos_1 , "time" , 0.4f , "easetype" , iTween.EaseType.easeOutExpo));
			
			this.gameObject.transform.SetParent(_Slot_Move.transform);
			item.transform.SetParent(_Slot_Current.transform);
			
			xCurrent = xMove;
			yCurrent = yMove;
			
			_Slot_Current.GetComponent<Slot_Script>().IsLock = false;
			_Slot_Move.GetComponent<Slot_Script>().IsLock = true;
		}
		else
		{
			// Another snail in the way is turned as well; the check keeps a snail at the limit
			// from turning itself here in addition to through isStop.
			if(item != this.gameObject && item.GetComponent<Snail_Script>() != null)
			{
				item.GetComponent<Snail_Script>().Rotation();
			}

			isStop = true;

		}

		if(isStop)
		{
			// Turning waits 0.4 s to match the move tween.
			Invoke("Rotation",0.4f);
		}
	}

	public void Rotation(int xMove , int yMove)
	{
		Rotation_Snail(this.gameObject , xCurrent , yCurrent , xMove , yMove);
	}

	public void Rotation()
	{
		// Reverses the heading: -360 and -180 swap, 90 becomes -90, and -90 or the initial 0
		// becomes 90.
		float target = 0f;
		if(my_Angle == -360f){	target = -180f;	}
		else if(my_Angle == -180f){ target = -360;}
		else if(my_Angle == 90f){	target = -90f;	}
		else{ target = 90f;	}
		
		my_Angle = target;
		iTween.RotateTo(this.gameObject , iTween.Hash ("z" , target, "time" , 0.05f));
	}

	private void Rotation_Snail(GameObject _Snail , int xStart , int yStart , int xEnd , int yEnd)
	{
		float angle = 0f;
		// Uses the same heading scheme as Crawl_Next; with no step to take, the snail faces along
		// its row, -90 from column 0 and 90 from any other column.
		if(xStart == xEnd)
		{
			if(yStart == yEnd)
			{
				if(yStart == 0)				// Just on a row , left snail
				{
					angle = -90f;
				}
				else 						// Just on a row , right snail
				{
					angle = 90f;
				}
			}
			else if(yStart > yEnd)
			{
				angle = 90f;
			}
			else
			{
				angle = -90f;
			}
		}
		else if(xStart > xEnd)
		{
			angle = -360f;
		}
		else
		{
			angle = -180f;
		}

		my_Angle = angle;
		iTween.RotateTo(_Snail , iTween.Hash("z" , angle , "time" , 0.05f));
	}
}
