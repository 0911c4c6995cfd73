using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the enemy's action loop and resolves each exchange against the player's current state,
/// applying damage and effects to the player.
/// </summary>
public class EnemyStateController : MonoBehaviour
{
    private Animator animator;
    
    public CharacterState currentState;

    // Different state of the character
    public enum CharacterState
    {
        /// <summary>
        /// DetermineAction maps randID 0 to JAB, so randID is one less than these values; map by
        /// name, not by casting.
        /// </summary>
        IDLE = 0,
        JAB,
        LEFTHIT,
        RIGHTHIT,
        UPPERCUT,
        LEFTDODGE,
        RIGHTDODGE,
        BLOCK,
    };

    private bool isInAction = false;
    public bool isKnockedOut = false;
    public bool isDown = false;
    private CharacterHealth charHealth;
    private CharacterHealth playerHealth;
    private CharacterDamage damageManager;
    private ButtonManager buttonManager;

    /// <summary>
    /// Actions counted here include dodges and blocks; a value of 1 or less makes every action wait
    /// attackInterval.
    /// </summary>
    public int maxAttackNum = 1;            // The max number of attacks that the enemy may do in a single round    
    /// <summary>
    /// In seconds. Example: maxAttackNum 3 and attackInterval 2 give three actions 1 s apart, then
    /// a 2 s pause.
    /// </summary>
    public int attackInterval = 2;          // The amount of time to wait after the maximum number of attacks has been reached
    public PlayerStateController playerCon;

    int randID;
    int numOfAttackDealt = 0;

    [HideInInspector]
    public AudioClip getHitClip;
    [HideInInspector]
    public AudioClip hitClip;
    [HideInInspector]
    public AudioClip blockClip;
    [HideInInspector]
    public AudioSource audioSource;

    // Variables for particle effects
    private GameObject hitParticlePrefab;
    private GameObject uppercutParticlePrefab;
    private GameObject hitParticle;
    private GameObject uppercutParticle;
    public GameObject leftPartPos;
    public GameObject rightPartPos;
    public GameObject midPartPos;

    // Variables for screen shake
    private CountdownManager countManager;
    /// <summary>
    /// Checked only before a new action starts; an action already running is not stopped.
    /// </summary>
    public bool isPaused;
    public GameObject tutorialPanel;
    private CameraPanMovement camPanMov;

    /******************** Getter/Setter functions ********************/
    public Animator PlayerAnimator
    {
        get { return animator; }
    }

    public ButtonManager BtnManager
    {
        // Must be set before the enemy can knock the player out, because it is called on knockout.
        set { buttonManager = value; }
    }

    public CountdownManager CountManager
    {
        // Must be set before the intro delay ends, because the action loop reads the timer on
        // every pass.
        set { countManager = value; }
    }
    /****************** Getter/Setter functions ends ******************/

    void Start()
    {
        animator = GetComponent<Animator>();
        charHealth = GetComponent<CharacterHealth>();
        damageManager = GetComponent<CharacterDamage>();
        // playerCon has to be assigned before Start runs.
        playerHealth = playerCon.GetComponent<CharacterHealth>();
        audioSource = GetComponent<AudioSource>();

        // Requires the main camera to carry a CameraPanMovement, which drives the shake on
        // unblocked hits.
        camPanMov = Camera.main.GetComponent<CameraPanMovement>();

        isInAction = false;
        isKnockedOut = false;
        isDown = false;
        currentState = CharacterState.IDLE;

        // Get the prefabs for both blood and uppercut effects
        hitParticlePrefab = Resources.Load<GameObject>("Particles/BloodSmall");
        uppercutParticlePrefab = Resources.Load<GameObject>("Particles/BloodExplosionBig");

        // Set up an instance of the blood image in the scene
        hitParticle = Instantiate(hitParticlePrefab, playerCon.transform.position, Quaternion.Euler(playerCon.transform.eulerAngles));
        uppercutParticle = Instantiate(uppercutParticlePrefab, playerCon.transform.position, Quaternion.Euler(playerCon.transform.eulerAngles));
        hitParticle.SetActive(false);
        uppercutParticle.SetActive(false);

        StartCoroutine(ChooseAction());
    }

    void Update()
    {}

    /// <summary>
    /// Prefight Description.
    /// - Waits 4 seconds before the normal attack routines start
    /// </summary>
    IEnumerator PrefightMode()
    {
        yield return new WaitForSeconds(4.0f);
    }

    /// <summary>
    /// The main enemy AI controller; governs the AI attack routine
    /// </summary>
    IEnumerator ChooseAction()
    {
        // tutorialPanel must be assigned. With the 2 s wait and the prefight delay, the first
        // action comes at least 6 s after the tutorial closes.
        while (tutorialPanel.activeSelf)
            yield return new WaitForEndOfFrame();

        yield return new WaitForSeconds(2);

        // The loop waits for PrefightMode to finish before it starts.
        yield return StartCoroutine(PrefightMode());

        while (true)
        {
            // This is the only exit from the loop.
            if (isKnockedOut)
                break;

            // Wait while the timer is stopped or the player is knocked out
            while (!countManager.timerRunning || playerCon.isKnockedOut)
                yield return null;

            // No new action is chosen while the clock reads 0:00.
            while (countManager.minute == 0 && countManager.second == 0)
                yield return null;

            // Gets a new random ID between 0 and 6
            randID = Mathf.FloorToInt(Random.Range(0, 7));
           
            // RefreshAction must return the state to IDLE; otherwise the loop stays here.
            while (currentState != CharacterState.IDLE || isPaused)
                yield return new WaitForEndOfFrame();
             
            // Determine the action the enemy AI should perform and set up the proper animation
            DetermineAction();

            // Every action is counted, whether it is an attack, a dodge or a block.
            numOfAttackDealt++;
            if (numOfAttackDealt >= maxAttackNum)
            {
                numOfAttackDealt = 0;
                yield return new WaitForSeconds(attackInterval);
            }
            else
            {
                yield return new WaitForSeconds(1);
            }
        }
    }

    /// <summary>
    /// Determines the proper animation to show depending on the random number generated.
    /// </summary>
    void DetermineAction()
    {
        // Depending on the different IDs, display the appropriate animations
        if (randID == 0)            // Show the Jab animation
        {
            // Trigger names must match the Animator parameters exactly.
            animator.SetTrigger("jab");
            currentState = CharacterState.JAB;
        }
        else if (randID == 1)       // Show the Left Hit animation
        {
            animator.SetTrigger("lpunch");
            currentState = CharacterState.LEFTHIT;
        }
        else if (randID == 2)       // Show the Right Hit animation
        {
            animator.SetTrigger("rpunch");
            currentState = CharacterState.RIGHTHIT;
        }
        else if (randID == 3)       // Show the Uppercut animation
        {
            animator.SetTrigger("uppercut");
            currentState = CharacterState.UPPERCUT;
        }
        else if (randID == 4)       // Show the Left Dodge animation
        {
            animator.SetTrigger("ldodge");
            currentState = CharacterState.LEFTDODGE;
        }
        else if (randID == 5)       // Show the Right Dodge animation
        {
            animator.SetTrigger("rdodge");
            currentState = CharacterState.RIGHTDODGE;
        }
        else if (randID == 6)       // Show the Block animation
        {
            animator.SetTrigger("block");
            currentState = CharacterState.BLOCK;
        }
        else
        {
            // Not reached while randID comes from Range(0, 7); if it is reached, the state stays
            // IDLE.
            Debug.LogError("DetermineAction -- Cannot find appropriate action for random number " + randID + "!");
        }
        
        // If character is attacking, then append hit dialogue
        if (currentState == CharacterState.LEFTHIT || currentState == CharacterState.RIGHTHIT || currentState == CharacterState.UPPERCUT)
            GetComponent<GameDialogueManager>().ActivateHitDialogue();
    }

    /// <summary>
    /// Checks the enemy character's current state.
    /// - If player dodges while enemy hits, enemy player receives damage.
    /// - If player blocks while enemy hits, enemy player does not receive damage (receives some damage if uppercut).
    /// - Others, enemy receives normal damage.
    /// </summary>
    public void CheckEnemyState()
    {
        // The player's state picks the table. An uppercut lands through any block or dodge. Each
        // dodge avoids the jab and the hook from its own side. When the enemy is idle, dodging or
        // blocking, only the block table still deals damage.
        if (playerCon.currentState == PlayerStateController.CharacterState.IDLE)
            CheckIdleStateResult();

        else if (playerCon.currentState == PlayerStateController.CharacterState.BLOCK)
            CheckBlockStateResult();

        else if (playerCon.currentState == PlayerStateController.CharacterState.LEFTDODGE)
            CheckLeftDodgeStateResult();

        else if (playerCon.currentState == PlayerStateController.CharacterState.RIGHTDODGE)
            CheckRightDodgeStateResult();

        else if (playerCon.currentState == PlayerStateController.CharacterState.LEFTHIT ||
            playerCon.currentState == PlayerStateController.CharacterState.RIGHTHIT ||
            playerCon.currentState == PlayerStateController.CharacterState.UPPERCUT)
            CheckAttackStateResult();

        else
            CheckIdleStateResult();        
    }

    /// <summary>
    /// When the player isn't doing anything and remains at IDLE state, check what the enemy character is doing
    /// </summary>
    private void CheckIdleStateResult()
    {
        if (currentState == CharacterState.LEFTHIT)
        {
            // Player gets hit by the left hook
            CheckDamageAnimation("lhit", damageManager.hitDamage, false);
            audioSource.PlayOneShot(hitClip);
        }
        else if (currentState == CharacterState.RIGHTHIT || currentState == CharacterState.JAB)
        {
            // Player gets hit by the right hook
            CheckDamageAnimation("rhit", damageManager.hitDamage, false);
            audioSource.PlayOneShot(hitClip);
        }            
        else if (currentState == CharacterState.UPPERCUT)
        {
            // Player gets hit by the uppercut
            CheckDamageAnimation("uhit", damageManager.uppercutDamage, false);
            audioSource.PlayOneShot(hitClip);
        }
    }

    /// <summary>
    /// ENEMY BLOCK STATE:
    /// When the player is blocking, check what the enemy character is doing
    /// </summary>
    private void CheckBlockStateResult()
    {
        if (currentState == CharacterState.UPPERCUT)
        {
            // Player gets hit by the uppercut
            CheckDamageAnimation("uhit", damageManager.uppercutDamage, false);
            audioSource.PlayOneShot(hitClip);
        }
        else
        {
            // Player blocks hit by left/right hook
            CheckDamageAnimation(string.Empty, Mathf.FloorToInt(0.6f * damageManager.hitDamage), true);
            audioSource.PlayOneShot(blockClip);
        }
    }

    /// <summary>
    /// ENEMY RIGHT DODGE STATE:
    /// When the player has performed a right dodge, check what the enemy character is doing
    /// </summary>
    private void CheckRightDodgeStateResult()
    {
        if (currentState == CharacterState.LEFTHIT)
        {
            // Player gets hit by the left hook
            CheckDamageAnimation("lhit", damageManager.hitDamage, false);
            audioSource.PlayOneShot(hitClip);
        }
        else if (currentState == CharacterState.UPPERCUT)
        {
            // Player gets hit by the uppercut
            CheckDamageAnimation("uhit", damageManager.uppercutDamage, false);
            audioSource.PlayOneShot(hitClip);
        }
    }

    /// <summary>
    /// ENEMY LEFT DODGE STATE:
    /// When the player has performed a left dodge, check what the enemy character is doing
    /// </summary>
    private void CheckLeftDodgeStateResult()
    {
        if (currentState == CharacterState.RIGHTHIT)
        {
            // Player gets hit by the right hook
            CheckDamageAnimation("rhit", damageManager.hitDamage, false);
            audioSource.PlayOneShot(hitClip);
        }
        else if (currentState == CharacterState.UPPERCUT)
        {
            // Player gets hit by the uppercut
            CheckDamageAnimation("uhit", damageManager.uppercutDamage, false);
            audioSource.PlayOneShot(hitClip);
        }
    }

    /// <summary>
    /// ENEMY ATTACK STATE:
    /// When the player is attacking, check what the enemy character is doing
    /// </summary>
    private void CheckAttackStateResult()
    {
        if (currentState == CharacterState.LEFTHIT)
        {
            // If both player and enemy are doing a left hit shot, then player gets hit
            CheckDamageAnimation("lhit", damageManager.hitDamage, false);
            audioSource.PlayOneShot(hitClip);
        }
        else if (currentState == CharacterState.RIGHTHIT || currentState == CharacterState.JAB)
        {
            // If both player and enemy are doing a right hit shot, then player gets hit
            CheckDamageAnimation("rhit", damageManager.hitDamage, false);
            audioSource.PlayOneShot(hitClip);
        }
        else if (currentState == CharacterState.UPPERCUT)
        {
            // If both player and enemy are doing an uppercut, then player gets hit
            CheckDamageAnimation("uhit", damageManager.uppercutDamage, false);
            audioSource.PlayOneShot(hitClip);
        }
    }

    /// <summary>
    /// Based on the trigger ID, checks which animation and how much damage should be given to the enemy player.
    /// </summary>
    private void CheckDamageAnimation(string triggerID, int damage, bool isBlocked)
    {        
        // Health is changed before the knockout check reads currentHealth.
        playerHealth.ChangeHealthValue(damage);

        if (!isBlocked)
        {
            if (triggerID == "lhit")
            {          
                hitParticle.transform.position = leftPartPos.transform.position;
                hitParticle.SetActive(true);
                hitParticle.GetComponent<ParticleSystem>().Play();
            }
            else if (triggerID == "rhit" || triggerID == "jab")
            {
                hitParticle.transform.position = rightPartPos.transform.position;
                hitParticle.SetActive(true);
                hitParticle.GetComponent<ParticleSystem>().Play();
            }
            else if (triggerID == "uhit")
            {
                uppercutParticle.transform.position = midPartPos.transform.position;
                uppercutParticle.SetActive(true);
                uppercutParticle.GetComponent<ParticleSystem>().Play();
            }

            // Only unblocked hits shake the camera.
            camPanMov.IsShaking = true;
        }
         
        // Check the health of the enemy player first
        // If health is 0 after getting hit, then player gets knocked out -- awww :(
        if (playerHealth.currentHealth == 0)
        {
            // Setting this flag makes the action loop idle instead of choosing new actions.
            playerCon.isKnockedOut = true;
            playerCon.PlayerAnimator.SetTrigger("KO");
            animator.SetTrigger("victory");
            buttonManager.GameOver();
        }
        // If health is not 0 after getting hit, then show the hit animation
        else if (triggerID != string.Empty)
        {
            playerCon.PlayerAnimator.SetTrigger(triggerID);
            playerCon.GetComponent<GameDialogueManager>().ActivateGetHitDialogue();
        }
    }

    /// <summary>
    /// Makes the character one step closer to getting knocked down
    /// </summary>
    public void IsDown()
    {
        isDown = true;
    }

    /// <summary>
    /// Resets the character's current state
    /// </summary>
    public void RefreshAction()
    {
        // Until this runs, the action loop cannot start the next action.
        isInAction = false;
        currentState = CharacterState.IDLE;
    }

    /// <summary>
    /// Destroys the particle sprite after using it
    /// </summary>
    public void DestroyParticle()
    {
        // Removes the two effect instances created in Start.
        Destroy(hitParticle.gameObject);
        Destroy(uppercutParticle.gameObject);
    }
}
