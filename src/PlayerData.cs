/*
 * Loads saved player values from PlayerPrefs at startup and shows them in the menu UI. Awake
 * registers the first instance in the static PD field, then gives each missing key a default
 * before reading it, so stored values are kept. Gold and score default to 0 and fill their texts,
 * sound defaults to "ON" and sets both toggles, and DISPLAY_CHAR, TIMER and TIMER_ID are seeded
 * only when absent. Other code can push new gold and score strings through the two public update
 * methods.
 */
using UnityEngine;
using System;

using UnityEngine.UI;

/// <summary>
/// Player data.
/// This class is used to handle and retrieve data from the player's prior gameplay experience
/// </summary>
public class PlayerData : MonoBehaviour
{
    #region PLAYER DATA VARIABLES
    public static PlayerData PD;

    private int
        playerGold;

    [SerializeField]
    private Text
        goldText, highScoreText;

    [SerializeField]
    private Toggle
        menuSoundToggle, gameSoundToggle;
    #endregion

    void Awake ()
    {
        // A second instance destroys its GameObject, leaving PD pointing at the first one.
        if (PD == null)
            PD = this;

        else
            Destroy (gameObject);

        SetupGold();
        SetupSoundMode ();
        SetupScore ();

        if (!PlayerPrefs.HasKey ("DISPLAY_CHAR"))
            SetupDefaultDisplayedCharacter ();

        if (!PlayerPrefs.HasKey("TIMER"))
            SetupPresentTimer();

        if (!PlayerPrefs.HasKey("TIMER_ID"))
            SetupInitialTimer();
    }

    private void SetupGold()
    {
        if (!PlayerPrefs.HasKey("GOLD"))
            PlayerPrefs.SetInt("GOLD", 0);

        goldText.text = PlayerPrefs.GetInt("GOLD").ToString();
    }

    private void SetupSoundMode()
    {
        if (!PlayerPrefs.HasKey ("SOUND"))
            PlayerPrefs.SetString ("SOUND", "ON");

        // Only "ON" and "OFF" are recognised, and any other stored value logs an error and leaves
        // both toggles as they are.
        if (PlayerPrefs.GetString ("SOUND") == "ON") {
            menuSoundToggle.isOn = true;
            gameSoundToggle.isOn = true;
		} else if (PlayerPrefs.GetString ("SOUND") == "OFF") {
            menuSoundToggle.isOn = false;
            gameSoundToggle.isOn = false;
        } else {
			Debug.LogError ("SetupSoundMode -- Unidentified \"SOUND\" PlayerPrefs! Value: " + PlayerPrefs.GetString ("SOUND"));
		}
    }

    private void SetupScore()
    {
        if (!PlayerPrefs.HasKey ("SCORE"))
            PlayerPrefs.SetInt ("SCORE", 0);

        UpdateScoreText (PlayerPrefs.GetInt ("SCORE").ToString ());
    }

	private void SetupDefaultDisplayedCharacter()
    {
        PlayerPrefs.SetInt ("DISPLAY_CHAR", 0);
    }

    private void SetupInitialTimer()
    {
        PlayerPrefs.SetInt("TIMER_ID", 0);
    }

    private void SetupPresentTimer()
    {
        PlayerPrefs.SetString("TIMER", String.Empty);
    }

    //GOLD TEXT
    public void UpdateGoldText(String updatedText)
    {
        goldText.text = updatedText;
    }

    public void UpdateScoreText(String updatedText)
    {
        highScoreText.text = updatedText;
    }
}
