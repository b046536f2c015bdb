/*
 * Shows the player's life count from Player_Pref_Script whenever setLife is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class LifeOfPlayer_Script : MonoBehaviour {

    public Text txtLife;

    public void setLife()
    {
        int life = Player_Pref_Script.getLifeOfPlayer();
        txtLife.text = life.ToString();
    }
}
