/*
 * Holds inspector references to hidden slot objects and their background.
 */
using UnityEngine;

public class Slot_Hiden_All_Script : MonoBehaviour {

	public GameObject[] Slot_Hiden;
	public GameObject _BackGround_Hiden;
	
}
