/*
 * Computes and shows per-round rewards and persists gold and the best score. On a knockout
 * PlayerStateController calls DisplayGameResult, which adds this round's coin and score, shows
 * them on the victory texts and saves to PlayerPrefs. DisplayGameOverResult shows the running
 * totals, and both use a LevelData on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreManager : MonoBehaviour
{
    public int damageDealt; //control by playerStateController

    public int timeLeft;
    public int healthLeft;

    [SerializeField] private Text victoryScoreText;
    [SerializeField] private Text gameOverScoreText;
    [SerializeField] private Text victoryGoldText;
    [SerializeField] private Text gameOverGoldText;

    private CharacterHealth playerHealth;

    private CountdownManager countdownManager;

    public UnityEngine.UI.Button nextStageButton;

    public int scoreTemp;
    public int scoreTotal;

    public int goldTemp;
    public int goldTotal;

    private LevelData levelData;
    public CharacterHealth PlayerHealth
    {
        set{ playerHealth = value; }
    }

    // Start is called before the first frame update
    void Start()
    {
        countdownManager = GetComponent<CountdownManager>();
        levelData = GetComponent<LevelData>();
        ResetValue();
    }

    /// <summary>
    /// Called from Start; clears the damage, current-round and running totals.
    /// </summary>
    public void ResetValue(){
        damageDealt = 0;

        scoreTemp = 0;
        scoreTotal = 0;

        goldTemp = 0;
        goldTotal = 0;
    }


    /// <summary>
    /// Score is 50 doubled once per multiplier step above 1, minus 10 doubled once per round above
    /// 1: multiplier 2 and round 3 give 100 - 40 = 60, while multiplier 1 and round 4 give 50 - 80
    /// = -30.
    /// </summary>
    private void CalculateScore(){
        int currentMult = 1;
        int scoreDeduct = 50;
        int roundDeduct = 10;
        while(currentMult < levelData.multiplier){
            scoreDeduct *= 2;
            currentMult ++;
        }

        currentMult = 1;
        while(currentMult < levelData.round){
            roundDeduct *= 2;
            currentMult ++;
        }

        scoreTemp = scoreDeduct - roundDeduct;
        scoreTotal += scoreTemp;
    }

    /// <summary>
    /// Gold for a win is the multiplier times ten.
    /// </summary>
    private void CalculateCoin(){
        goldTemp = levelData.multiplier*10;
        goldTotal += goldTemp;
    }

    public void DisplayGameResult(){
        CalculateFinalRewards();
    }

    public void CalculateFinalRewards(){
        CalculateCoin();
        CalculateScore();
        victoryScoreText.text = scoreTemp.ToString();
        victoryGoldText.text = goldTemp.ToString();

        SaveRewardData();
    }

    public void DisplayGameOverResult(){
        gameOverGoldText.text = goldTotal.ToString();
        gameOverScoreText.text = "TOTAL SCORE: " + scoreTotal.ToString();
    }


    /// <summary>
    /// Adds the same multiplier times ten to the stored GOLD, with GetInt giving 0 when the key is
    /// absent; SCORE is only overwritten when this session's scoreTotal beats it.
    /// </summary>
    private void SaveRewardData(){
        PlayerPrefs.SetInt("GOLD", PlayerPrefs.GetInt("GOLD")+ levelData.multiplier*10);
        PlayerData.PD.UpdateGoldText(PlayerPrefs.GetInt("GOLD").ToString());

        if(scoreTotal > PlayerPrefs.GetInt("SCORE")){
            PlayerPrefs.SetInt("SCORE", scoreTotal);
            PlayerData.PD.UpdateScoreText(scoreTotal.ToString());
        }
    }

}
