/*
 * Builds and wires a one-on-one fight. It instantiates the player prefab and an enemy prefab at
 * the spawn points, adds state, health, damage, dialogue and (for the player) swipe components,
 * and hands each one the UI sliders, texts, clips, position markers and sibling managers it uses.
 * Start caches LevelData, ScoreManager, CountdownManager and ButtonManager from the same
 * GameObject, and the Player setter must supply the prefab before StartingUp runs. Regular enemies
 * are drawn at random from three index batches without repeats until the history passes ten
 * entries, and battle 10 uses a special prefab. After each spawn, the enemy's health, damage and
 * attack pacing are scaled by LevelData.multiplier. RespawnEnemy replaces the enemy while keeping
 * the player, and the remaining public methods shrink, remove, revive or resync the two fighters.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SpawnManager : MonoBehaviour {

    [SerializeField]
    private GameObject playerSpawnObject;
    [SerializeField]
    private GameObject enemySpawnObject;
    [SerializeField]
    private List<GameObject> enemyPrefabs1;
    [SerializeField]
    private List<GameObject> specialEnemyPrefabs;

    public GameObject player;
    public GameObject enemy;

    private LevelData levelData;
    private ScoreManager scoreManager;
    private CountdownManager countdownManager;

    private GameObject playerPrefab;

    private ButtonManager btnManager;

    [SerializeField]
    private Slider playerHealth;
    [SerializeField]
    private Slider enemyHealth;
    [SerializeField]
    private Text playerHealthText;
    [SerializeField]
    private Text enemyHealthText;

    [SerializeField]
    private AudioClip getHitClip;
    [SerializeField]
    private AudioClip hitClip;
    [SerializeField]
    private AudioClip blockClip;

    public GameObject leftPart;
    public GameObject midPart;
    public GameObject rightPart;

    [SerializeField]
    private Button dodgeLeftButton;
    [SerializeField]
    private Button dodgeRightButton;
    public GameObject tutorialPanel;

    //name spawning.
    public Text playerName;
    public Text enemyName;

    [SerializeField]
    private ScalingManager scaleManager;

    /// <summary>
    /// Indices of enemyPrefabs1 already drawn; DetermineBatchID rejects these and clears the list
    /// once it holds more than ten.
    /// </summary>
    [SerializeField]
    private List<int> appearingEnemiesID;
    /// <summary>
    /// Batch 0 draws indices 0-8, batch 1 draws 9-11 and batch 2 draws 12-15, so enemyPrefabs1 must
    /// hold at least 16 prefabs. The value persists between draws.
    /// </summary>
    public int enemyBatchID;

    /// <summary>
    /// Fighters start null so that ResyncAudio's null check skips them until StartingUp spawns
    /// them.
    /// </summary>
    void Awake () {
        player = null;
        enemy = null;
    }

    /// <summary>
    /// Caches the sibling managers; StartingUp and SpawnEnemy dereference these, so neither may run
    /// before Start.
    /// </summary>
    void Start () {
        levelData = GetComponent<LevelData>();
        scoreManager = GetComponent<ScoreManager>();
        countdownManager = GetComponent<CountdownManager>();
        btnManager = GetComponent<ButtonManager>();
    }

    /// <summary>
    /// Write-only; stores the prefab that SpawnPlayer instantiates, so it must be set before
    /// StartingUp.
    /// </summary>
    public GameObject Player
    {
        set{
            playerPrefab = value;
        }
    }

    /// <summary>
    /// Both fighters are spawned inactive and stay inactive until they are linked and scaled, so
    /// their added controllers only start with targets and final stats in place.
    /// </summary>
    public void StartingUp()
    {
        // Restarts the batch rotation at batch 0; the appearance history itself is not cleared
        // here.
        enemyBatchID = 0;
        SpawnPlayer();
        SpawnEnemy();
        AssignTarget();

        SetUpMultiplier();
        player.gameObject.SetActive(true);
        enemy.gameObject.SetActive(true);
    }

    private void SpawnPlayer()
    {
        player = Instantiate(playerPrefab,
            playerSpawnObject.transform.position,
            Quaternion.Euler(playerSpawnObject.transform.eulerAngles));
        // Shows the prefab's name, so a clone named "Name(Clone)" displays as "Name" before the
        // instance is renamed "Player".
        playerName.text = player.name.Replace("(Clone)", string.Empty);
        player.name = "Player";

        // Deactivated before components are added, so they stay dormant until StartingUp activates
        // the object.
        player.gameObject.SetActive(false);

        // Only these five components are added; the Animator and AudioSource read later come from
        // the prefab itself.
        player.AddComponent<PlayerStateController>();
        player.AddComponent<SwipeDetector>();
        player.AddComponent<CharacterHealth>();
        player.AddComponent<CharacterDamage>();
        player.AddComponent<GameDialogueManager>();

        // The controller receives this GameObject's managers, the dodge buttons, the three clips
        // and the left, right and mid position markers in their scene order.
        player.GetComponent<PlayerStateController>().ScoreManager = GetComponent<ScoreManager>();
        player.GetComponent<PlayerStateController>().CountManager = GetComponent<CountdownManager>();
        player.GetComponent<PlayerStateController>().BtnManager = GetComponent<ButtonManager>();
        player.GetComponent<PlayerStateController>().LeftButtonSet = dodgeLeftButton;
        player.GetComponent<PlayerStateController>().RightButtonSet = dodgeRightButton;
        player.GetComponent<PlayerStateController>().getHitClip = getHitClip;
        player.GetComponent<PlayerStateController>().hitClip = hitClip;
        player.GetComponent<PlayerStateController>().blockClip = blockClip;
        player.GetComponent<PlayerStateController>().leftPartPos = leftPart;
        player.GetComponent<PlayerStateController>().rightPartPos = rightPart;
        player.GetComponent<PlayerStateController>().midPartPos = midPart;

        // Base health is 100; only the enemy's copy is later scaled by the multiplier.
        player.GetComponent<CharacterHealth>().maxHealth = 100;
        player.GetComponent<CharacterHealth>().HealthBar = playerHealth;
        player.GetComponent<CharacterHealth>().HealthText = playerHealthText;

        // ResyncAudio repeats this call for both fighters later.
        btnManager.SyncAudio(player.GetComponent<AudioSource>());

        // Only the player is linked to ScoreManager and CountdownManager here; the enemy is never
        // given to ScoreManager.
        scoreManager.PlayerHealth = player.GetComponent<CharacterHealth>();
        countdownManager.StateController = player.GetComponent<PlayerStateController>();
    }

    /// <summary>
    /// Instantiates an inactive enemy and configures it like SpawnPlayer; callers must run
    /// AssignTarget and SetUpMultiplier and then activate it, as StartingUp and RespawnEnemy do.
    /// </summary>
    public void SpawnEnemy()
    {
        int enemyRandID = 0;
        // Battle 10 always uses the first special prefab and skips the batch draw, so the
        // appearance history is left unchanged.
        if (levelData.battleNum == 10)
        {
            enemy = Instantiate(specialEnemyPrefabs[0], enemySpawnObject.transform.position,
            Quaternion.Euler(enemySpawnObject.transform.eulerAngles));
        }
        else
        {
            enemyRandID = DetermineBatchID();
            // The index drawn from the current batch ranges from 0 to 15.
            enemy = Instantiate(enemyPrefabs1[enemyRandID], enemySpawnObject.transform.position,
            Quaternion.Euler(enemySpawnObject.transform.eulerAngles));
        }
        enemyName.text = enemy.name.Replace("(Clone)", string.Empty);
        enemy.name = "Enemy";

        enemy.gameObject.SetActive(false);

        // Unlike the player, the enemy gets no SwipeDetector.
        enemy.AddComponent<EnemyStateController>();
        enemy.AddComponent<CharacterHealth>();
        enemy.AddComponent<CharacterDamage>();
        enemy.AddComponent<GameDialogueManager>();

        enemy.GetComponent<EnemyStateController>().BtnManager = GetComponent<ButtonManager>();
        enemy.GetComponent<EnemyStateController>().getHitClip = getHitClip;
        enemy.GetComponent<EnemyStateController>().hitClip = hitClip;
        enemy.GetComponent<EnemyStateController>().blockClip = blockClip;
        // Left and right markers are passed swapped relative to the player's, so the enemy's left
        // maps to the scene's right part.
        enemy.GetComponent<EnemyStateController>().leftPartPos = rightPart;
        enemy.GetComponent<EnemyStateController>().rightPartPos = leftPart;
        enemy.GetComponent<EnemyStateController>().midPartPos = midPart;

        // The enemy gets the countdown manager and tutorial panel, but not the score manager or
        // dodge buttons.
        enemy.GetComponent<EnemyStateController>().CountManager = GetComponent<CountdownManager>();
        enemy.GetComponent<EnemyStateController>().tutorialPanel = tutorialPanel;

        // Set to 100 on every spawn, so SetUpHitPoint always compounds from this base and never
        // from an earlier enemy's value.
        enemy.GetComponent<CharacterHealth>().maxHealth = 100;
        enemy.GetComponent<CharacterHealth>().HealthBar = enemyHealth;
        enemy.GetComponent<CharacterHealth>().HealthText = enemyHealthText;

        btnManager.SyncAudio(enemy.GetComponent<AudioSource>());
    }

    //Determine which enemy gets to spawn.
    private int DetermineBatchID()
    {
        // -1 marks that nothing has been drawn yet.
        int enemyID = -1;
        int totalPossibilities = 0;
        int attemptCounter = 0;

        // Once more than ten IDs have been used, the history and the batch start over, so earlier
        // enemies can appear again.
        if(appearingEnemiesID.Count > 10)
        {
            enemyBatchID = 0;
            appearingEnemiesID.Clear();
        }

        // These batch sizes match the draw ranges below: 9, 3 and 4 prefabs.
        if (enemyBatchID == 0)
        {
            totalPossibilities = 9;
        }else if (enemyBatchID == 1)
        {
            totalPossibilities = 3;
        }else if (enemyBatchID == 2)
        {
            totalPossibilities = 4;
        }

        // Each pass may switch batch, then draws one index. The loop repeats while the draw is
        // already in the history, so the first unused ID ends it.
        do
        {
            //if both conditions IS met, insert to list, break to exit loop.
            if (!appearingEnemiesID.Contains(enemyID) && enemyID != -1)
            {
                appearingEnemiesID.Add(enemyID);
                break;
            }

            //If this current category is exceeding possibilities, get another category.
            if (attemptCounter == totalPossibilities)
            {
                // The batch advances after as many draws as it has members, even if random repeats
                // skipped some unused IDs. For example, in batch 1 with 9, 10 and 11 all used,
                // three draws fail and the fourth comes from 12-15. Batch 2 wraps back to 0.
                attemptCounter = 0;
                Debug.Log("Enter loop relocation");
                //if the category is 2, loop back to another category one(ie. 0).
                enemyBatchID = (enemyBatchID == 2) ? 0 : ++enemyBatchID;

                if (enemyBatchID == 0)
                {
                    totalPossibilities = 9;
                }else if (enemyBatchID == 1)
                {
                    totalPossibilities = 3;
                }else if (enemyBatchID == 2)
                {
                    totalPossibilities = 4;
                }
            }

            if (enemyBatchID == 0)
            {
                // The integer Random.Range excludes its upper bound, so this yields 0-8; flooring
                // an int changes nothing.
                enemyID = Mathf.FloorToInt(Random.Range(0, 9));
            }else if (enemyBatchID == 1)
            {
                enemyID = Mathf.FloorToInt(Random.Range(9, 12));
            }else if (enemyBatchID == 2)
            {
                enemyID = Mathf.FloorToInt(Random.Range(12, 16));
            }
            else
            {
                Debug.Log("SpawnManager -- Not supposed to reach this line of code! " +
                    "Current enemy batch ID is : " + enemyBatchID);
            }
            attemptCounter++;

        } while (appearingEnemiesID.Contains(enemyID));

        // Recording the ID makes later calls avoid it until the history is cleared.
        appearingEnemiesID.Add(enemyID);
        return enemyID;
    }

    /// <summary>
    /// Destroys the current enemy and spawns, links and scales a replacement, keeping the same
    /// player instance.
    /// </summary>
    public void RespawnEnemy(bool isEnteringNextRound)
    {
        // Destroy takes effect at the end of the frame, and the field is reassigned by SpawnEnemy
        // right after.
        Destroy(enemy.gameObject);
        //put here to make sure the battle num reflects the original number of battle in current round.
        if(levelData.multiplier < 10 && !isEnteringNextRound)
            levelData.multiplier++;

        // Spawning follows the multiplier step, so the new enemy is scaled with the raised value.
        // For example, multiplier 3 becomes 4, giving 100 × 1.25³ ≈ 195.3, which floors to 195
        // health.
        SpawnEnemy();
        AssignTarget();
        SetUpMultiplier();

        enemy.gameObject.SetActive(true);

        // Runs after AssignTarget, so the player's refresh sees the new enemy references.
        player.GetComponent<PlayerStateController>().RefreshAction();
        if (isEnteringNextRound)
        {
            // The pre-fight flags are set before the coroutine starts. The coroutine is hosted by
            // this component, so it stops if this GameObject is disabled or destroyed.
            player.GetComponent<PlayerStateController>().inPreFight = true;
            player.GetComponent<PlayerStateController>().timeOut = false;
            StartCoroutine(player.GetComponent<PlayerStateController>().PrefightMode());
        }
    }

    /// <summary>
    /// Links the two controllers to each other and gives the player the enemy's health. This must
    /// follow every enemy spawn, because the old references point at a destroyed object.
    /// </summary>
    private void AssignTarget()
    {
        player.GetComponent<PlayerStateController>().enemyCon =
            enemy.GetComponent<EnemyStateController>();
        player.GetComponent<PlayerStateController>().EnemyHealth =
            enemy.GetComponent<CharacterHealth>();
        enemy.GetComponent<EnemyStateController>().playerCon =
            player.GetComponent<PlayerStateController>();
    }

    /// <summary>
    /// Scales only the freshly spawned enemy; the player is never scaled here.
    /// </summary>
    private void SetUpMultiplier()
    {
        SetUpHitPoint();
        SetUpDamage();
        SetUpAttackDelay();
    }

    //Each level the hit point will get higher by 25%. From here on destroy instantiate, re-
    //fer to PlayerState.ResetField() to reset all changes.
    private void SetUpHitPoint()
    {
        // A multiplier of 1 or less keeps base health. Multiplier 3 gives 100 × 1.25 × 1.25 =
        // 156.25, which floors to 156.
        if(levelData.multiplier > 1)
        {
            int loopCount = levelData.multiplier - 1;
            float newHealth = float.Parse((enemy.GetComponent<CharacterHealth>().maxHealth) + "");
            for (; loopCount >= 1; loopCount--)
            {
                newHealth += (25f / 100) * newHealth;
            }

            // Flooring happens once, after all steps, so rounding loss does not compound between
            // levels.
            enemy.GetComponent<CharacterHealth>().maxHealth = Mathf.FloorToInt(newHealth);
        }
    }

    //increasing damage by 25% each time Level Up.
    private void SetUpDamage()
    {
        // Uses the same compounding on both damage values, starting from whatever the new
        // CharacterDamage holds. For example, 8 becomes 10 at multiplier 2 and 12.5, floored to
        // 12, at multiplier 3.
        if(levelData.multiplier > 1)
        {
            int loopCount = levelData.multiplier - 1;
            float hitTempDamage = float.Parse((enemy.GetComponent<CharacterDamage>().hitDamage) + "");
            float uppercutTempDamage = float.Parse((enemy.GetComponent<CharacterDamage>().uppercutDamage) + "");
            for (; loopCount >= 1; loopCount--)
            {
                hitTempDamage += (25f / 100) * hitTempDamage;
                uppercutTempDamage += (25f / 100) * uppercutTempDamage;
            }

            enemy.GetComponent<CharacterDamage>().hitDamage = Mathf.FloorToInt(hitTempDamage);
            enemy.GetComponent<CharacterDamage>().uppercutDamage = Mathf.FloorToInt(uppercutTempDamage);
        }
    }

    private void SetUpAttackDelay()
    {
        // Multipliers 2-5 set maxAttackNum to the multiplier with interval 2. From 6 upward, both
        // values cap at 5 attacks and interval 1. At multiplier 1, the controller keeps its own
        // defaults.
        if(levelData.multiplier > 1)
        {
            if (levelData.multiplier <= 5)
            {
                enemy.GetComponent<EnemyStateController>().maxAttackNum = levelData.multiplier;
                enemy.GetComponent<EnemyStateController>().attackInterval = 2;
            }
            else
            {
                enemy.GetComponent<EnemyStateController>().maxAttackNum = 5;
                enemy.GetComponent<EnemyStateController>().attackInterval = 1;
            }
        }
    }

    /// <summary>
    /// Both fighters shrink in parallel, but the caller resumes only when the enemy's scaling
    /// finishes.
    /// </summary>
    public IEnumerator ShrinkAll()
    {
        StartCoroutine(scaleManager.Scale(player, Vector3.one, Vector3.zero));
        yield return StartCoroutine(scaleManager.Scale(enemy, Vector3.one, Vector3.zero));
    }

    /// <summary>
    /// Particles are destroyed while the controllers still exist. Nulling the fields makes
    /// ResyncAudio skip until StartingUp spawns new fighters.
    /// </summary>
    public void CleanAll()
    {
        player.GetComponent<PlayerStateController>().DestroyParticle();
        enemy.GetComponent<EnemyStateController>().DestroyParticle();
        Destroy(enemy);
        Destroy(player);
        enemy = null;
        player = null;
    }

    public void RestorePlayer()
    {
        // ChangeHealthValue receives minus maxHealth here and plus maxHealth in KillEnemy, so the
        // sign selects the direction of the change.
        player.GetComponent<CharacterHealth>().ChangeHealthValue(-player.GetComponent<CharacterHealth>().maxHealth);
    }

    public void RevivePlayer()
    {
        // Fires the "revive" trigger and clears the knock-out flag without touching health;
        // RestorePlayer is the method that changes health.
        player.GetComponent<Animator>().SetTrigger("revive");
        player.GetComponent<PlayerStateController>().isKnockedOut = false;
    }

    public void ResyncAudio()
    {

        // Guarded because both fields are null before StartingUp and after CleanAll.
        if(player != null && enemy != null)
        {
            btnManager.SyncAudio(player.GetComponent<AudioSource>());
            btnManager.SyncAudio(enemy.GetComponent<AudioSource>());
        }
    }

    public void KillEnemy()
    {
        // Passes the full max health to ChangeHealthValue, then fires the "KO" trigger and removes
        // the enemy's particles; the GameObject itself is kept.
        enemy.GetComponent<CharacterHealth>().ChangeHealthValue(enemy.GetComponent<CharacterHealth>().maxHealth);
        enemy.GetComponent<Animator>().SetTrigger("KO");
        enemy.GetComponent<EnemyStateController>().DestroyParticle();
    }

}
