/*
 * Runs a fight round's clock. StartTimer hides all result and overlay panels and starts
 * CountdownTimer, which plays the pre-fight sequence (optional tutorial, level music and a
 * 3-2-1-0-FIGHT! display) and then counts 60 seconds down. The round ends when the count hits
 * zero, when timerStopped is set, or when gameCanvas goes inactive. Any of these sets timeOut on
 * the player state controller, which must already be given through StateController.
 * StartPrefightCountdownWithoutBGM freezes the clock and both fighters for the same display.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class CountdownManager : MonoBehaviour
{
    [SerializeField] Text timerText;
    [SerializeField] Text preFightText;

    [SerializeField] AudioSource backgroundMusic;

    [HideInInspector] public int minute;
    [HideInInspector] public int second;
    public bool timerStopped;
    public bool timerRunning;

    ScoreManager scoreManager;
    SpawnManager spawnManager;
    ButtonManager buttonManager;

    [SerializeField] private GameObject nextRoundPanel;
    [SerializeField] private GameObject gamePanel;
    [SerializeField] private GameObject gameOverPanel;
    [SerializeField] private GameObject victoryPanel;
    [SerializeField] private GameObject popupPanel;
    [SerializeField] private GameObject pausePanel;
    [SerializeField] private GameObject tutorialPanel;
    [SerializeField] private GameObject gameCanvas;

    PlayerStateController stateController;
    public PlayerStateController StateController { set { stateController = value; } }

    bool isPaused = false;

    int initialTime = 60;

    LevelData levelData;

    public AudioClip levelAMusic;
    public AudioClip levelBMusic;
    public AudioClip levelCMusic;

    // Start is called before the first frame update
    void Start()
    {
        scoreManager = GetComponent<ScoreManager>();
        spawnManager = GetComponent<SpawnManager>();
        buttonManager = GetComponent<ButtonManager>();
        levelData = GetComponent<LevelData>();
    }

    public void StartingUp()
    {
        StartTimer();
    }

    public void StartTimer() {
        timerStopped = false;
        timerRunning = false;

        nextRoundPanel.SetActive(false);
        gameOverPanel.SetActive(false);
        gamePanel.SetActive(false);
        victoryPanel.SetActive(false);
        popupPanel.SetActive(false);
        pausePanel.SetActive(false);
        tutorialPanel.SetActive(false);

        StartCoroutine(CountdownTimer());
    }

    IEnumerator CountdownTimer()
    {
        // The round is counted in seconds alone: second starts at the full 60 and minute at 0.
        minute = 0;
        second = initialTime;
        float currentTime = 0.0f;

        ChangeTimerDisplay(minute, second);

        yield return StartCoroutine(StartPreFightCountdown());
        gamePanel.SetActive(true);

        while (true)
        {
            // Checked before each tick. After the end there is a 0.5 second wait, and only a zero
            // count calls TimeOutRound; a stop or a hidden canvas just hides the game panel.
            if (second == 0 || timerStopped || !gameCanvas.activeInHierarchy)
            {
                stateController.timeOut = true;
                
                timerRunning = false;

                yield return new WaitForSeconds(0.5f);

                break;
            }

            // isPaused is set by StartPrefightCountdownWithoutBGM, so the clock holds still during
            // that display.
            while (isPaused)
            {
                yield return new WaitForEndOfFrame();
            }

            // The leftover past one second is dropped on each tick. With 0.4 second frames the
            // totals are 0.4, 0.8 and 1.2, so one tick comes every 1.2 seconds.
            currentTime += Time.deltaTime;
            if (currentTime >= 1.0f)
            {
                currentTime = 0.0f;
                // Takes a minute when seconds reach zero and minutes remain, so 1:00 becomes 0:59.
                if (second == 0 && minute != 0)
                {
                    minute--;
                    second = 59;
                }
                else
                {
                    second--;
                }
                ChangeTimerDisplay(minute, second);
            }
            yield return new WaitForEndOfFrame();
        }

        if (second == 0)
        {
            buttonManager.TimeOutRound();
        }

        gamePanel.SetActive(false);
        yield return null;
    }

    public IEnumerator StartPreFightCountdown()
    {
        // The tutorial shows only on round 1 at multiplier 1. The wait below ends only when
        // something else hides the panel.
        if (levelData.round == 1 && levelData.multiplier == 1)
        {
            tutorialPanel.SetActive(true);
        }

        while (tutorialPanel.activeSelf)
        {
            yield return new WaitForEndOfFrame();
        }

        backgroundMusic.Stop();
        // Battle 20 always plays levelBMusic; otherwise enemyBatchID 0, 1 or 2 selects track A, B
        // or C.
        if (levelData.battleNum == 20)
        {
            backgroundMusic.PlayOneShot(levelBMusic);
        }
        else
        {
            if (spawnManager.enemyBatchID == 0)
            {
                backgroundMusic.PlayOneShot(levelAMusic);
            }
            else if (spawnManager.enemyBatchID == 1)
            {
                backgroundMusic.PlayOneShot(levelBMusic);
            }
            else if (spawnManager.enemyBatchID == 2)
            {
                backgroundMusic.PlayOneShot(levelCMusic);
            }
        }

        // The batch index cycles 0, 1, 2, 0 on every pre-fight, whichever music branch ran.
        if (spawnManager.enemyBatchID == 2)
        {
            spawnManager.enemyBatchID = 0;
        }
        else { spawnManager.enemyBatchID++; }

        preFightText.gameObject.SetActive(true);

        preFightText.text = "3";
        yield return new WaitForSeconds(1.0f);

        preFightText.text = "2";
        yield return new WaitForSeconds(1.0f);

        preFightText.text = "1";
        yield return new WaitForSeconds(1.0f);

        preFightText.text = "0";
        yield return new WaitForSeconds(0.5f);

        preFightText.text = "FIGHT!";
        yield return new WaitForSeconds(0.5f);

        preFightText.gameObject.SetActive(false);

        // timerRunning becomes true only after "FIGHT!"; StartTimer and the end of a round set it
        // back to false.
        timerRunning = true;
    }

    /// <summary>
    /// Freezes the enemy, flags the player as in pre-fight and stops the clock, plays the same
    /// display, then releases all three. Music and timerRunning are left as they are.
    /// </summary>
    public IEnumerator StartPrefightCountdownWithoutBGM()
    {
        spawnManager.enemy.GetComponent<EnemyStateController>().isPaused = true;
        spawnManager.player.GetComponent<PlayerStateController>().inPreFight = true;
        isPaused = true;

        preFightText.gameObject.SetActive(true);

        preFightText.text = "3";
        yield return new WaitForSeconds(1.0f);

        preFightText.text = "2";
        yield return new WaitForSeconds(1.0f);

        preFightText.text = "1";
        yield return new WaitForSeconds(1.0f);

        preFightText.text = "0";
        yield return new WaitForSeconds(0.5f);

        preFightText.text = "FIGHT!";
        yield return new WaitForSeconds(0.5f);

        preFightText.gameObject.SetActive(false);
        spawnManager.enemy.GetComponent<EnemyStateController>().isPaused = false;
        spawnManager.player.GetComponent<PlayerStateController>().inPreFight = false;

        isPaused = false;
    }

    /// <summary>
    /// Shows seconds only, padded to two digits: 7 becomes "07" and 45 stays "45".
    /// </summary>
    void ChangeTimerDisplay(int m, int s)
    {
        StringBuilder sb = new StringBuilder();

        if (s < 10)
        {
            sb.Append("0" + s.ToString());
        }
        else
        {
            sb.Append(s.ToString());
        }

        timerText.text = sb.ToString();
    }

    /// <summary>
    /// Total seconds left: 1 minute and 5 seconds gives 65.
    /// </summary>
    public int CountRemainingTime()
    {
        return (minute * 60) + second;
    }
}
