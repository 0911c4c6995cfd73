using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Handlers of the menu and game buttons, and the end of each round. SpawnManager,
/// CountdownManager, ScoreManager and LevelData must sit on this same GameObject.
/// </summary>
public class ButtonManager : MonoBehaviour
{
    [SerializeField] private GameObject menuCanvas;
    [SerializeField] private GameObject gameCanvas;
    [SerializeField] private GameObject victoryPanel;
    [SerializeField] private GameObject nextRoundPanel;
    [SerializeField] private GameObject popupPanel;
    [SerializeField] private GameObject gameOverPanel;
    [SerializeField] private GameObject pausePanel;
    [SerializeField] private CharacterSelectionManager charSelManager;
    [SerializeField] private CameraRotation cameraRotation;
    [SerializeField] private CameraPanMovement cameraPan;
    [SerializeField] private List<AudioSource> audioSources;

    SpawnManager spawnManager;
    CountdownManager countdownManager;
    ScoreManager scoreManager;
    LevelData levelData;

    void Awake()
    {
        spawnManager = GetComponent<SpawnManager>();
        countdownManager = GetComponent<CountdownManager>();
        scoreManager = GetComponent<ScoreManager>();
        levelData = GetComponent<LevelData>();
    }

    /// <summary>
    /// Mutes the source only when the saved sound setting is "OFF".
    /// </summary>
    public void SyncAudio(AudioSource source)
    {
        source.mute = PlayerPrefs.GetString("SOUND") == "OFF";
    }

    public void StartGame()
    {
        menuCanvas.SetActive(false);
        gameCanvas.SetActive(true);

        spawnManager.Player = charSelManager.playerCharacters[charSelManager.chosenID];
        spawnManager.StartingUp();
        countdownManager.StartingUp();
        cameraRotation.RotateForward();
        cameraPan.StartingUp();
    }

    /// <summary>
    /// Called once the knockout's rewards are saved.
    /// </summary>
    public void WinRound()
    {
        victoryPanel.SetActive(true);
    }

    public void GameOver()
    {
        EndCurrentRound();
        popupPanel.SetActive(true);
    }

    public void TimeOutRound()
    {
        EndCurrentRound();
        nextRoundPanel.SetActive(true);
    }

    public void EndCurrentRound()
    {
        countdownManager.timerStopped = true;
        cameraPan.isStopping = true;
        cameraPan.GoToDefaultPosition();
    }

    /// <summary>
    /// A stronger enemy in the same round; the clock keeps its remaining time.
    /// </summary>
    public void NextStage()
    {
        victoryPanel.SetActive(false);
        levelData.battleNum++;
        spawnManager.RespawnEnemy(false);
        countdownManager.StartCoroutine(countdownManager.StartPrefightCountdownWithoutBGM());
    }

    public void NextRound()
    {
        levelData.round++;
        levelData.battleNum++;
        spawnManager.RespawnEnemy(true);
        countdownManager.StartTimer();
        cameraPan.StartingUp();
    }

    public void Revive()
    {
        spawnManager.RevivePlayer();
        spawnManager.RestorePlayer();
        NextRound();
    }

    public void GiveUp()
    {
        popupPanel.SetActive(false);
        gameOverPanel.SetActive(true);
        scoreManager.DisplayGameOverResult();
    }

    public void Pause()
    {
        Time.timeScale = 0;
        pausePanel.SetActive(true);
        cameraPan.isPaused = true;
    }

    public void Resume()
    {
        pausePanel.SetActive(false);
        Time.timeScale = 1;
        cameraPan.isPaused = false;
        countdownManager.StartCoroutine(countdownManager.StartPrefightCountdownWithoutBGM());
    }

    public void BackToMenu()
    {
        StartCoroutine(ReturnToMenu());
    }

    IEnumerator ReturnToMenu()
    {
        Time.timeScale = 1;
        cameraPan.isPaused = false;
        cameraPan.isStopping = true;

        yield return StartCoroutine(spawnManager.ShrinkAll());
        spawnManager.CleanAll();
        scoreManager.ResetValue();

        levelData.round = 1;
        levelData.multiplier = 1;
        levelData.battleNum = 1;

        // Swaps the game canvas for the menu canvas on the way back.
        cameraRotation.RotateBackward();
    }

    /// <summary>
    /// Called by both sound toggles, also while PlayerData loads the saved setting.
    /// </summary>
    public void ToggleSound(bool isOn)
    {
        PlayerPrefs.SetString("SOUND", isOn ? "ON" : "OFF");

        foreach (AudioSource source in audioSources)
        {
            SyncAudio(source);
        }
        GetComponent<SpawnManager>().ResyncAudio();
    }
}
