/*
 * Shows a board offering extra turns for watching a video. The button hides once pressed, and a
 * received message shows for two seconds before the board deactivates itself.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class BoardMessenger_Script : MonoBehaviour
{
    public Text txtMessenger_Received;

    public Image btn_get_turn;

    void Start () 
    {
    }
	
	// Update is called once per frame
	void Update () {}

    public void OnEnable()
    {
        // Re-enabling the board brings back the button hidden by an earlier press.
        btn_get_turn.gameObject.SetActive(true);
    }

    public void getFive_Turn(BaseEventData data)
    {
        // Hiding the button first stops a second press while the video request is running.
        btn_get_turn.gameObject.SetActive(false);

        //xu ly khi xem video
        StartApp_Script.INSTANCE.Show_Videos();
    }

    public void set_Turn_Received(int turns)
    {
        txtMessenger_Received.text = "You Received " + turns.ToString().Trim() + " Turns";
        StartCoroutine(Hide_Board());
    }

    IEnumerator Hide_Board()
    {
        yield return new WaitForSeconds(2);
        txtMessenger_Received.text = string.Empty;
        this.gameObject.SetActive(false);
    }

    public void Action_Hide_Board(BaseEventData data)
    {
        txtMessenger_Received.text = string.Empty;
        this.gameObject.SetActive(false);
    }
}
