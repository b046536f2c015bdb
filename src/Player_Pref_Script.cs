/*
 * Stores scores, sound switches, progress, lives and a date string in Unity PlayerPrefs through
 * static get and set pairs keyed by the constants below. The getters return defaults when a key
 * was never written.
 */
using UnityEngine;
using System;

public class Player_Pref_Script : MonoBehaviour
{
    public const string CURRENT_SCORE = "current_score";
    public const string BEST_SCORE = "hight_score";

    public const string BACKGROUND_MUSIC="Background_Music";
    public const string MUSIC_GAME="Music";

    public const string LEVEL_FINISHED="Level_Finished";

    public const string LIFE_OF_PLAYER="Life_Of_Player";
    public const string DATE_LOG="Date_Loged";
    //---------------------------------------
    public static void setCurrent_Score(int value) {
        // Saving the current score also offers it as the best score, which is kept only if it is
        // strictly higher.
        PlayerPrefs.SetInt(CURRENT_SCORE, value);
        setBest_Score(value);
    }
    
    public static int getCurrent_Score() {
        return PlayerPrefs.GetInt(CURRENT_SCORE, 0);
    }

    public static int getBest_Score() {
        return PlayerPrefs.GetInt(BEST_SCORE, 0);
    }

    public static void setBest_Score(int value)
    {
        
            int best_score = getBest_Score();
            if (value > best_score)
            {
                PlayerPrefs.SetInt(BEST_SCORE, value);
            }
        
        
    }
    //----SETTING-BACKROUND MUSIC---------
    public static void setBackgroundMuisc(int value)
    {
        PlayerPrefs.SetInt(BACKGROUND_MUSIC, value);
    }

    public static Boolean getBackgroundMusic()
    {
        // Only a stored 1 reads as on, and an unset key also counts as on; 0 or any other number
        // reads as off. getMusic follows the same rule.
        int result = PlayerPrefs.GetInt(BACKGROUND_MUSIC, 1);  //Default value is true
        return result == 1 ? true : false;
    }

    public static void setMuisc(int value)
    {
        PlayerPrefs.SetInt(MUSIC_GAME, value);
    }

    public static Boolean getMusic()
    {
        int result = PlayerPrefs.GetInt(MUSIC_GAME, 1);  //Default value is true
        return result == 1 ? true : false;
    }

    //------------LEVEL DIRECT SETTING
    public static int getLevel()
    {
        // Returns 1 when no level has been saved yet.
        int result = PlayerPrefs.GetInt(LEVEL_FINISHED, 1);  //Default value is level 1
        return result;
    }

    public static void setLevelFinish(int level)
    {
        PlayerPrefs.SetInt(LEVEL_FINISHED, level);
    }

    //------------PLAYER LIFE-------
    public static int getLifeOfPlayer()
    {
        int life = PlayerPrefs.GetInt(LIFE_OF_PLAYER, 0);
        return life;
    }

    public static void setLifeOfPlayer(int life)
    {
        PlayerPrefs.SetInt(LIFE_OF_PLAYER, life);
    }

    public static void DiminishLifeOfPlayer(int num)
    {
        // Lives floor at zero, so 2 lives minus 5 stores 0; IncreaseLifeOfPlayer has no upper
        // limit.
        int life = getLifeOfPlayer();
        life -= num;
        if (life < 0)
            life = 0;
        setLifeOfPlayer(life);
    }

    public static void IncreaseLifeOfPlayer(int num)
    {
        int life = getLifeOfPlayer();
        life += num;
        setLifeOfPlayer(life);
    }

    public static string getDateLog()
    {
        // Returns an empty string when nothing was saved; the text is stored as given, with no
        // date parsing here.
        string dateLog = PlayerPrefs.GetString(DATE_LOG,string.Empty);
        return dateLog;
    }

    public static void setDateLog(string dateTime)
    {
        PlayerPrefs.SetString(DATE_LOG, dateTime);
    }
}
