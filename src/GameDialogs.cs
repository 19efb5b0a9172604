/*
 * Shows the success, failure, pause, time-up and game-over panels when gameplay scripts call for
 * them, and hides the driving pads while a panel is up. Its button handlers load scenes and resume
 * play. Each ending dialog sets TimeController.isGamePaused, shows an interstitial ad and hides
 * the pause button. Dia_Success also raises the unlocked level stored under the PlayerPrefs key
 * "LevelOpen".
 */
using UnityEngine;

public class GameDialogs : MonoBehaviour
{
    private int cash;
    public GameObject success;
    public GameObject failed;
    public GameObject timesup;
    public GameObject gameover;
    public GameObject paused;
    public GameObject allBG;
    public GameObject gearpad;
    public GameObject breakpad;
    public GameObject racepad;
    public GameObject siren;
    public TextMesh timesuccess;
    public TextMesh timefail;
    public TextMesh tmcash;

    public GameObject btn_Paused;
    public static bool ads = false;
    public GameObject joystickcontrols;
    public GameObject loading;
    private int[] timeToCompleteLevels = new int[13] { 0, 0, 0, 10, 160, 140, 120, 100, 120, 130, 145, 150, 165 };
    void Start()
    {

        // Time.timeScale carries over between scene loads, and the ending dialogs leave it at 0,
        // so it is reset here.
        Time.timeScale = 1;
        // Replaces any Inspector value with a lookup by path; if none is found it is null, which
        // ShowAdd checks.
        btn_Paused = GameObject.Find("controllers/pause");
        tmcash.text = PlayerPrefs.GetInt("myCash").ToString();
    }
    void Update()
    {
    }

    /// <summary>
    /// Starts Heyzap, then fetches and shows the "default" interstitial on every call.
    /// </summary>
    public void ShowAdd()
        {
            HeyzapAds.start(AdNetworkID_Android.HEYZAP_PUBLISHER_ID, 0);
            HZInterstitialAd.fetch("default");
            HZInterstitialAd.show("default");

        if (btn_Paused)
		{
				btn_Paused.SetActive(false);
		}			
	}
    public void Dia_Success()
    {
        TimeController.isGamePaused = true;
        success.SetActive(true);
        allBG.SetActive(true);
        DisableVehControls(false);
        ShowAdd();
        // Stores the scene index minus one and never lowers it. For example, finishing scene 5
        // stores 4 only if the saved value is below 4.
        if (PlayerPrefs.GetInt("LevelOpen") < Application.loadedLevel - 1)
        {
            PlayerPrefs.SetInt("LevelOpen", Application.loadedLevel - 1);
        }
    }

    public void Dia_Failed()
    {
        TimeController.isGamePaused = true;
        failed.SetActive(true);
        allBG.SetActive(true);
        DisableVehControls(false);
        ShowAdd();
    }
    public void Dia_Paused(bool show)
    {
        paused.SetActive(show);
        allBG.SetActive(show);
        // The pads are shown when the pause panel closes and hidden while it is open.
        DisableVehControls(!show);
    }

    public void Dia_GameOver()
    {
        TimeController.isGamePaused = true;
        gameover.SetActive(true);
        allBG.SetActive(true);
        DisableVehControls(false);
        ShowAdd();
    }
    public void Dia_TimesUp()
    {
        TimeController.isGamePaused = true;
        timesup.SetActive(true);
        allBG.SetActive(true);
        DisableVehControls(false);
        ShowAdd();
    }
    /// <summary>
    /// Despite the name, true shows the gear, brake and race pads and false hides them.
    /// </summary>
    public void DisableVehControls(bool active)
    {
        gearpad.SetActive(active);
        breakpad.SetActive(active);
        racepad.SetActive(active);
    }
    public void Btn_Main()
    {
        Application.LoadLevel(0);
    }
    /// <summary>
    /// Reloads the current scene, showing the loading panel and hiding the joystick.
    /// </summary>
    public void Btn_Restart()
    {
        Application.LoadLevel(Application.loadedLevel);
        loading.SetActive(true);
        joystickcontrols.SetActive(false);
    }
    public void Btn_Next()
    {
        Application.LoadLevel(Application.loadedLevel + 1);
    }
    /// <summary>
    /// Undoes both pause markers: isGamePaused and the zero timeScale.
    /// </summary>
    public void Btn_Resume()
    {
        Dia_Paused(false);
        TimeController.isGamePaused = false;
        Time.timeScale = 1;
    }
}
