/*
 * Drives the player fighter in a touch boxing match: each frame Update turns hold, swipe and
 * arrow-key input from the SwipeDetector into Animator triggers and a CharacterState, and
 * pointer-down listeners on two UI buttons start dodges. CheckEnemyState then scores the player's
 * current state against the EnemyStateController's state. Every landed or blocked blow goes
 * through CheckDamageAnimation, which lowers enemy health, plays a hit particle, adds to the
 * ScoreManager and ends the round on a knockout. The dodge buttons must be injected through their
 * setters before Start, and the other managers before combat. After each move RefreshAction must
 * be called so the player returns to IDLE and accepts input again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class PlayerStateController : MonoBehaviour
{
    private Animator animator;
    private SwipeDetector swipeDetector;
    /// <summary>
    /// Set when a swipe starts a move; while it is true Update ignores all input until
    /// RefreshAction clears it.
    /// </summary>
    private bool isInAction;

    public enum CharacterState{
        IDLE=0,
        JAB, 
        LEFTHIT,
        RIGHTHIT,
        UPPERCUT,
        LEFTDODGE,
        RIGHTDODGE,
        BLOCK,
        POSE
    }

    /// <summary>
    /// Read by CheckEnemyState to score the move; it keeps the move's value until RefreshAction
    /// resets it to IDLE, and dodges can only start from IDLE.
    /// </summary>
    public CharacterState currentState;

    #region Diff_Script_Rules

    private CharacterDamage damageManager;
    public EnemyStateController enemyCon;     

    #endregion

    #region characterHealth
    private CharacterHealth charHealth;
    /// <summary>
    /// The opponent's health, set through EnemyHealth; CheckDamageAnimation changes it and reads
    /// currentHealth to detect a knockout.
    /// </summary>
    private CharacterHealth enemyHealth;
    #endregion

    #region other_script
    private UnityEngine.UI.Button dodgeLeftButton;
    private UnityEngine.UI.Button dodgeRightButton;
    public bool isKnockedOut;
    private ScoreManager scoreManager;

    private CountdownManager countManager;

    private ButtonManager buttonManager;
    #endregion

    #region character_sfx
    public AudioClip getHitClip;
    public AudioClip hitClip;
    public AudioClip blockClip;
    public AudioSource audioSource;
    #endregion

    /// <summary>
    /// True for the first four seconds after Start (see PrefightMode); while true, Update input and
    /// both dodges are ignored.
    /// </summary>
    public bool inPreFight;
    /// <summary>
    /// While true Update ignores all input; this class only sets it to false, in Start.
    /// </summary>
    public bool timeOut;

    #region particle_var
    private GameObject hitParticlePrefab;
    private GameObject uppercutParticlePrefab;
    /// <summary>
    /// Single particle instances created in Start and moved to the struck point on each blow
    /// instead of spawning new ones; DestroyParticle removes them.
    /// </summary>
    private GameObject hitParticle;
    private GameObject uppercutParticle;
    /// <summary>
    /// Scene anchors where the left, right and uppercut blood effects are placed.
    /// </summary>
    public GameObject leftPartPos;
    public GameObject rightPartPos;
    public GameObject midPartPos;
    #endregion


    public Animator PlayerAnimator{
        get{ return animator; }
    }

    public CharacterHealth Health{
        get{ return charHealth; }
    }
    
    public CharacterHealth EnemyHealth{
        set{ enemyHealth = value; } 
    }

    public ScoreManager ScoreManager{
        set{ scoreManager = value; }
    }

    public CountdownManager CountManager{
        set{ countManager = value; } 
    }

    public ButtonManager BtnManager{
        set{ buttonManager = value; }
    }

    public UnityEngine.UI.Button LeftButtonSet{
        set{ dodgeLeftButton = value; }
    }

    public UnityEngine.UI.Button RightButtonSet{
        set{ dodgeRightButton = value; }
    }
    // Start is called before the first frame update
    void Start()
    {
        // The Animator, SwipeDetector, CharacterHealth, CharacterDamage and AudioSource must sit
        // on the same GameObject as this component.
        animator = GetComponent<Animator>();
        swipeDetector = GetComponent<SwipeDetector>();
        charHealth = GetComponent<CharacterHealth>();
        damageManager = GetComponent<CharacterDamage>();
        audioSource = GetComponent<AudioSource>();
        isInAction = false;
        isKnockedOut = false;
        inPreFight = true;
        timeOut = false;
        currentState = CharacterState.IDLE;

        #region set_particle
        hitParticlePrefab = Resources.Load<GameObject>("Particles/BloodSmall");
        uppercutParticlePrefab = Resources.Load<GameObject>("Particles/BloodExplosionBig");

        // enemyCon must be assigned before Start; both particles start at the enemy's transform
        // and stay hidden until a blow moves and plays them.
        hitParticle = Instantiate(hitParticlePrefab, enemyCon.transform.position, Quaternion.Euler(enemyCon.transform.eulerAngles));
        uppercutParticle = Instantiate(uppercutParticlePrefab, enemyCon.transform.position, Quaternion.Euler(enemyCon.transform.eulerAngles));

        hitParticle.SetActive(false);
        uppercutParticle.SetActive(false);
        #endregion
        

        // Needs both dodge buttons already injected through LeftButtonSet and RightButtonSet, each
        // carrying an EventTrigger component.
        SetUpButton();
        StartCoroutine(PrefightMode());
    }

    // Update is called once per frame
    void Update()
    {
        // Input is ignored during the opening pre-fight delay and once time is out.
        if(inPreFight || timeOut){
            return;
        }

        // No new input while a move is running or after the enemy is knocked out.
        if(!isInAction && !enemyCon.isKnockedOut){

            // Holding takes priority: the block stays on and swipes are not read while the finger
            // is held.
            if(swipeDetector.isHolding){
                animator.SetBool("blockhold", true);
                currentState = CharacterState.BLOCK;
                return;
            }

            // A release drops the block pose and consumes the flag so it acts only once.
            if(swipeDetector.isReleasing){
                animator.SetBool("blockhold", false);
                swipeDetector.isReleasing = false;
                return;
            }

            // A pending swipe or tap locks input through isInAction before DetermineAction
            // consumes it.
            if(swipeDetector.swipeDirection != string.Empty && !swipeDetector.isHolding){
                isInAction = true;
                DetermineAction();
            }

            //Testing on laptop key usage
            if(Input.GetKeyDown(KeyCode.LeftArrow)){
                // Arrow keys set the trigger and state directly, without setting isInAction or
                // showing dialogue.
                animator.SetTrigger("lpunch");
                currentState = CharacterState.LEFTHIT;
            }

            if(Input.GetKeyDown(KeyCode.RightArrow)){
                animator.SetTrigger("rpunch");
                currentState = CharacterState.RIGHTHIT;
            }

            if(Input.GetKeyDown(KeyCode.UpArrow)){
                animator.SetTrigger("uppercut");
                currentState = CharacterState.UPPERCUT;
            }

            if(Input.GetKeyDown(KeyCode.DownArrow)){
                animator.SetTrigger("block");
                currentState = CharacterState.BLOCK;
            }

    	}
        
    }


    /// <summary>
    /// Started from Start; after four seconds Update and the dodges begin accepting input.
    /// </summary>
    public IEnumerator PrefightMode(){
        yield return new WaitForSeconds(4.0f);
        inPreFight = false;
    }

    /// <summary>
    /// Maps the swipe string to a trigger and state: a RIGHT swipe throws the left punch and a LEFT
    /// swipe the right punch, and any other value leaves currentState unchanged. Only LEFTHIT,
    /// RIGHTHIT and UPPERCUT show hit dialogue, not JAB or BLOCK.
    /// </summary>
    private void DetermineAction(){
        if (swipeDetector.swipeDirection == "TAP")
        {
            animator.SetTrigger("jab");
            currentState = CharacterState.JAB;
        }

        if (swipeDetector.swipeDirection == "RIGHT")
        {
            animator.SetTrigger("lpunch");
            currentState = CharacterState.LEFTHIT;
        }

        if (swipeDetector.swipeDirection == "LEFT"){
            animator.SetTrigger("rpunch");
            currentState = CharacterState.RIGHTHIT;
        }
            
        if (swipeDetector.swipeDirection == "UP")
        {
            animator.SetTrigger("uppercut");
            currentState = CharacterState.UPPERCUT;
        }

        if (swipeDetector.swipeDirection == "DOWN"){
            animator.SetTrigger("block");
            currentState = CharacterState.BLOCK;
        }

        if(currentState == CharacterState.LEFTHIT ||
          currentState == CharacterState.RIGHTHIT || 
          currentState == CharacterState.UPPERCUT)
        {
            GetComponent<GameDialogueManager>().ActivateHitDialogue();
        }

        // Clearing the swipe stops the same gesture from firing again on later frames.
        swipeDetector.swipeDirection = string.Empty;
        swipeDetector.isClicking = false;

    }

    /// <summary>
    /// Adds PointerDown entries so a dodge starts as soon as the button is pressed rather than on
    /// release; each call adds another listener to each button.
    /// </summary>
    private void SetUpButton(){
        EventTrigger dodgeLeftTrigger = dodgeLeftButton.GetComponent<EventTrigger>();
        EventTrigger.Entry pointerDownLeft = new EventTrigger.Entry();
        
        pointerDownLeft.eventID = EventTriggerType.PointerDown;
        pointerDownLeft.callback.AddListener((eventData) => { DodgeLeft(); });

        dodgeLeftTrigger.triggers.Add(pointerDownLeft);


        EventTrigger dodgeRightTrigger = dodgeRightButton.GetComponent<EventTrigger>();
        EventTrigger.Entry pointerDownRight = new EventTrigger.Entry();

        pointerDownRight.eventID = EventTriggerType.PointerDown;
        pointerDownRight.callback.AddListener((eventData) => { DodgeRight(); });

        dodgeRightTrigger.triggers.Add(pointerDownRight);

    }

    /// <summary>
    /// A dodge only starts from IDLE and outside the pre-fight delay, so it cannot interrupt a
    /// punch or block; it does not set isInAction.
    /// </summary>
    public void DodgeLeft(){
        if(currentState != CharacterState.IDLE || inPreFight){
            return;
        }

        animator.SetTrigger("ldodge");
        currentState = CharacterState.LEFTDODGE;
    }


    public void DodgeRight(){
        if(currentState != CharacterState.IDLE || inPreFight){
            return;
        }
        animator.SetTrigger("rdodge");
        currentState = CharacterState.RIGHTDODGE;
    }

    #region enemyStateCheck
    /// <summary>
    /// Resolves the exchange from both sides' current states; nothing happens once the enemy is
    /// down, and any enemy state not matched below is scored like IDLE.
    /// </summary>
    public void CheckEnemyState(){
        if(enemyCon.isKnockedOut){
            return;
        }

        if(enemyCon.currentState == EnemyStateController.CharacterState.IDLE){
            CheckIdleStateResult();
            return;
        }

        if(enemyCon.currentState == EnemyStateController.CharacterState.BLOCK){
            CheckBlockStateResult();
            return;
        }

        if(enemyCon.currentState == EnemyStateController.CharacterState.LEFTDODGE){
            CheckLeftDodgeStateResult();
            return;
        }

        if(enemyCon.currentState == EnemyStateController.CharacterState.RIGHTDODGE){
            CheckRightDodgeStateResult();
            return;
        }

        if(enemyCon.currentState == EnemyStateController.CharacterState.LEFTHIT || 
            enemyCon.currentState == EnemyStateController.CharacterState.RIGHTHIT || 
            enemyCon.currentState == EnemyStateController.CharacterState.UPPERCUT) {

            CheckAttackStateResult();
            return;
        }

        CheckIdleStateResult();

    }

    /// <summary>
    /// Against an unguarded enemy LEFTHIT and RIGHTHIT deal hitDamage, JAB reuses the right-hit
    /// reaction with hitDamage, and UPPERCUT deals uppercutDamage; idle, block and dodge states
    /// deal nothing.
    /// </summary>
    private void CheckIdleStateResult(){
        if(currentState == CharacterState.LEFTHIT){
            CheckDamageAnimation("lhit", damageManager.hitDamage, false);
            audioSource.PlayOneShot(hitClip);
            return;
        }

        if(currentState == CharacterState.RIGHTHIT || currentState == CharacterState.JAB){
            CheckDamageAnimation("rhit", damageManager.hitDamage, false);
            audioSource.PlayOneShot(hitClip);
            return;
        }

        if(currentState == CharacterState.UPPERCUT) {
            CheckDamageAnimation("uhit",  damageManager.uppercutDamage, false);
            audioSource.PlayOneShot(hitClip);
            return;
        }
        //no damage for dodge
    }

    /// <summary>
    /// Only an uppercut breaks a block, for full uppercutDamage.
    /// </summary>
    private void CheckBlockStateResult(){
        if(currentState == CharacterState.UPPERCUT) {
            CheckDamageAnimation("uhit",  damageManager.uppercutDamage, false);
            audioSource.PlayOneShot(hitClip);
            return;
        }

        // Every other player state, including idle or a dodge, counts as a blocked hit for 60% of
        // hitDamage rounded down (hitDamage 10 gives 6), with no reaction trigger or particle and
        // the enemy's block sound.
        CheckDamageAnimation(string.Empty, Mathf.FloorToInt(0.6f * damageManager.hitDamage), true);
        enemyCon.audioSource.PlayOneShot(enemyCon.blockClip);
    }

    /// <summary>
    /// An enemy dodging right is still caught by a LEFTHIT or an uppercut; RIGHTHIT and JAB miss.
    /// </summary>
    private void CheckRightDodgeStateResult(){
        if(currentState == CharacterState.LEFTHIT){
            CheckDamageAnimation("lhit", damageManager.hitDamage, false);
            audioSource.PlayOneShot(hitClip);
            return;
        }

        if(currentState == CharacterState.UPPERCUT) {
            CheckDamageAnimation("uhit",  damageManager.uppercutDamage, false);
            audioSource.PlayOneShot(hitClip);
            return;
        }
    }

    /// <summary>
    /// Mirror of the right dodge: RIGHTHIT or an uppercut lands, while LEFTHIT and JAB miss.
    /// </summary>
    private void CheckLeftDodgeStateResult(){
        if(currentState == CharacterState.RIGHTHIT){
            CheckDamageAnimation("rhit", damageManager.hitDamage, false);
            audioSource.PlayOneShot(hitClip);
            return;
        }

        if(currentState == CharacterState.UPPERCUT) {
            CheckDamageAnimation("uhit",  damageManager.uppercutDamage, false);
            audioSource.PlayOneShot(hitClip);
            return;
        }
    }

    /// <summary>
    /// When both fighters are attacking, the player's blow lands using the same table as against an
    /// idle enemy.
    /// </summary>
    private void CheckAttackStateResult(){
        if(currentState == CharacterState.LEFTHIT){
            CheckDamageAnimation("lhit", damageManager.hitDamage, false);
            audioSource.PlayOneShot(hitClip);
            return;
        }

        if(currentState == CharacterState.RIGHTHIT || currentState == CharacterState.JAB){
            CheckDamageAnimation("rhit", damageManager.hitDamage, false);
            audioSource.PlayOneShot(hitClip);
            return;
        }

        if(currentState == CharacterState.UPPERCUT) {
            CheckDamageAnimation("uhit",  damageManager.uppercutDamage, false);
            audioSource.PlayOneShot(hitClip);
            
        }


    }

    /// <summary>
    /// Damage is applied first so the knockout check below sees the new health. triggerID picks
    /// both the enemy's hit-reaction trigger and the particle to show; an empty triggerID marks a
    /// blocked hit with neither.
    /// </summary>
    private void CheckDamageAnimation(string triggerID, int damage, bool isBlocked){
        enemyHealth.ChangeHealthValue(damage);

        //play blood explode
        if(!isBlocked){
            if (triggerID == "lhit") {
                // The shared hit particle is moved to the struck side and replayed; uppercuts use
                // the larger effect at the middle anchor.
                hitParticle.transform.position = leftPartPos.transform.position;
                hitParticle.SetActive(true);
                hitParticle.GetComponent<ParticleSystem>().Play();
            } else if(triggerID == "rhit" || triggerID == "jab"){
                hitParticle.transform.position = rightPartPos.transform.position;
                hitParticle.SetActive(true);
                hitParticle.GetComponent<ParticleSystem>().Play();
            } else if( triggerID == "uhit"){
                uppercutParticle.transform.position = midPartPos.transform.position;
                uppercutParticle.SetActive(true);
                uppercutParticle.GetComponent<ParticleSystem>().Play();
            }
        }
        

        // Blocked damage counts toward damageDealt as well.
        scoreManager.damageDealt += damage;

        //check hp
        if(enemyHealth.currentHealth <= 0){
            // A knockout ends the round: the enemy plays KO and loses its particles, this fighter
            // gets the victory trigger, ScoreManager computes rewards and ButtonManager records
            // the win. Returning here means no hit-reaction trigger is sent after KO.
            enemyCon.isKnockedOut = true;
            enemyCon.PlayerAnimator.SetTrigger("KO");
            enemyCon.DestroyParticle();
            animator.SetTrigger("victory");
            scoreManager.DisplayGameResult();

            buttonManager.WinRound();

            return;
        }

        //if enemy not in idle state
        if(triggerID != string.Empty){
            enemyCon.PlayerAnimator.SetTrigger(triggerID);
            enemyCon.GetComponent<GameDialogueManager>().ActivateGetHitDialogue();
        }
        
    }

    /// <summary>
    /// Runs the victory pose, result recording and round end on its first frame, then yields once.
    /// </summary>
    private IEnumerator VictorySequence(){
        animator.SetBool("victory", true);
        currentState = CharacterState.POSE;
        AssignGameResult();
        buttonManager.EndCurrentRound();
        yield return null;
    }

    /// <summary>
    /// Stops the countdown and copies the player's remaining health and the time left into
    /// ScoreManager.
    /// </summary>
    public void AssignGameResult(){
        countManager.timerStopped = true;
        scoreManager.healthLeft = charHealth.currentHealth;
        scoreManager.timeLeft = countManager.CountRemainingTime();
    }
    #endregion

    /// <summary>
    /// Ends a move: back to IDLE, input unlocked, and every SwipeDetector flag cleared so a gesture
    /// made during the move is not replayed.
    /// </summary>
    public void RefreshAction(){
        isInAction = false;
        currentState = CharacterState.IDLE;
        swipeDetector.swipeDirection = string.Empty;
        swipeDetector.isClicking = false;
        swipeDetector.isHolding = false;
        swipeDetector.isReleasing = false;
        if(animator.GetBool("blockhold")){
            animator.SetBool("blockhold", false);
        }
    }

    /// <summary>
    /// Destroys the two particle instances created in Start.
    /// </summary>
    public void DestroyParticle(){
        Destroy(hitParticle.gameObject);
        Destroy(uppercutParticle.gameObject);
    }

}
