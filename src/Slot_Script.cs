/*
 * One board cell whose first child, if any, is the berry it holds. All cells share one pending
 * swap through the static BERRY_DRAG and BERRY_DROP. A drag start records the source cell, and a
 * drop on an occupied cell records the target, locks board moves and fires End_Drop_Item_Handler
 * to act on the pair. IsLock and IsMove gate pointer, drag and drop input for each cell.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Slot_Script : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler,IPointerDownHandler
{
	#region Static attribute
	public delegate void End_Drop_Item();

	public static GameObject BERRY_DRAG;		// Store berry drag
	public static GameObject BERRY_DROP;		// Store berry drop

	#endregion

	#region Private attributes support slot berry make object berry
	private int iX;
	private int iY;
	private bool isEmpty;
	private bool isLock;
	private bool isMove;
	#endregion

	// Event is very important for slot berry process skill current, ...
	public static End_Drop_Item End_Drop_Item_Handler;

	#region Encapsulation public data
	public bool IsEmpty{
		set{isEmpty = value;}
		get{return isEmpty;}
	}

	public bool IsLock{
		set{isLock = value;}
		get{return isLock;}
	}

	public bool IsMove{
		set{isMove = value;}
		get{return isMove;}
	}

	public int getX{
		set{this.iX = value;}
		get{return iX;}
	}

	public int getY{
		set{this.iY = value;}
		get{return iY;}
	}

	public int getID{
		get{
			if(gameObject.transform.childCount == 0)
			{
				// -10 never equals a 1-based berry id, so an empty cell breaks match counts.
				return -10;
			}
			else
			{
				// A child without Berry_Script makes GetComponent return null, and the exception
				// from reading ID falls through to -10.
				try{
					return gameObject.transform.GetChild(0).GetComponent<Berry_Script>().ID;
				}
				catch
				{
					return -10;
				}
			}
		}
	}
	#endregion

	#region Custom Init Method

	public void Init(int _iX , int _iY)
	{
		this.iX = _iX;
		this.iY = _iY;

		this.isEmpty = false;
		this.isLock = false;
		this.isMove = true;
	}

	#endregion

	#region Unity call function
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
	#endregion

	public void OnPointerDown (PointerEventData eventData) 
	{
		if(gameObject.transform.childCount > 0)
		{
			if(!isLock && isMove)
			{
				gameObject.transform.GetChild(0).GetComponent<Animator>().SetTrigger("isSelect");
			}
		}
	}
	#region Drag Drop Interface Implemetation Class
	public void OnBeginDrag(PointerEventData eventData)
	{
		if(!isLock && isMove)
		{
			// Only one drag can be pending at a time, and none starts while moves are locked.
			if(Control_Matrix_Script._LOCK_MOVE || BERRY_DRAG != null)
			{
				return;
			}

			BERRY_DRAG = null;
			BERRY_DROP = null;

			if(gameObject.transform.childCount > 0)
			{
				BERRY_DRAG = this.gameObject;
				BERRY_DROP = null;
			}
		}
	}

	public void OnDrag(PointerEventData eventData){}
	/// <summary>
	/// Unity's event system delivers the drop before the end of the drag, so a drop that fired the
	/// handler has already locked moves and the pair survives here.
	/// </summary>
	public void OnEndDrag(PointerEventData eventData)
	{
		// Released outside any slot: no drop took the drag, so it is let go.
		if(!Control_Matrix_Script._LOCK_MOVE)
		{
			BERRY_DRAG = null;
			BERRY_DROP = null;
		}
	}

	public void OnDrop(PointerEventData eventData)
	{
		if(!isLock && isMove)
		{
			if(Control_Matrix_Script._LOCK_MOVE || BERRY_DROP != null)
			{
				return;
			}
			
			if(gameObject.transform.childCount > 0 && BERRY_DRAG != null)
			{
				BERRY_DROP = this.gameObject;
			}
			
			// Moves are locked before the handler runs, so no new drag starts until something
			// clears _LOCK_MOVE.
			if(End_Drop_Item_Handler != null && BERRY_DRAG != null && BERRY_DROP != null)			// Load function for matrix berry
			{
				Control_Matrix_Script._LOCK_MOVE = true;
				End_Drop_Item_Handler();
			}
			else
			{
				BERRY_DRAG = null;
				BERRY_DROP = null;
			}
		}
		else if(!Control_Matrix_Script._LOCK_MOVE)
		{
			// A drop on a locked or immovable cell cancels the pair, unless a move is already
			// running.
			BERRY_DRAG = null;
			BERRY_DROP = null;
		}
	}
	#endregion
}
