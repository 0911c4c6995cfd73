/*
 * Runs a paid random-prize screen. PlayGacha spends gold, and OpenGacha picks an index and grows
 * that prefab at the spawn point. ExitGachaMode then marks the prize unlocked in PlayerPrefs and
 * can make it the displayed character. EnterGachaMode and ExitGachaMode swap between the main view
 * and the gacha view behind the FadeManager tween, and ScalingManager does the scaling. The prize
 * is kept in gachaResult and gachaResultID between OpenGacha and ExitGachaMode; a null gachaResult
 * means no prize is pending. Start fetches the sibling components, so the public entry points need
 * Start to have run, and Exit reuses the character scale that Enter recorded.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.EventSystems;

public class GachaManager : MonoBehaviour {
 
    [SerializeField] private GameObject gachaObject;
    [SerializeField] private GameObject gachaSpawnObject;
    [SerializeField] private GameObject gachaUIGroup;
    [SerializeField] private GameObject mainUIGroup;
    [SerializeField] private GameObject charDisplayLocation;
    [SerializeField] private Button priceButton;
    [SerializeField] private Toggle selectToggle;
    [SerializeField] private Material usableMaterial;

    /// <summary>
    /// Prize prefabs and their IDs are paired by index. Both lists need the same order and at least
    /// 16 entries to cover the indices DecideGachaResult can return.
    /// </summary>
    [SerializeField] private List<GameObject> gachaContents;
    [SerializeField] private List<int> gachaContentsID;
   
    [SerializeField]
    private AudioSource gachaAudioSource;
    [SerializeField]
    private AudioClip gachaSFX;
  

    ScalingManager scaleManager;
    CharacterSelectionManager charManager;
    /// <summary>
    /// Authored scales captured before objects are shrunk to zero, used as the target when they
    /// grow back.
    /// </summary>
    private Vector3 gachaNormalSize;
    private Vector3 characterNormalSize;

    GameObject gachaResult;
    int gachaResultID;

    FadeManager fadeManager;

    /// <summary>
    /// Each assignment appends rather than replaces, so pair it with a ContentID assignment to keep
    /// the two lists aligned by index.
    /// </summary>
    public GameObject GachaContent {
        set { gachaContents.Add(value); }
    }

    public int ContentID {
        set { gachaContentsID.Add(value); }
    }


    // Use this for initialization
    void Start () {

        scaleManager = GetComponent<ScalingManager>();

        charManager = GetComponent<CharacterSelectionManager>();
       

        fadeManager = GetComponent<FadeManager>();

       

        StartingUp();
    }
	
	// Update is called once per frame
	void Update () {
       
    }
        
    /// <summary>
    /// Records the gacha object's authored scale before zeroing it, so this must run while that
    /// scale is intact; a second call would store zero as the normal size. Among the gacha
    /// controls, only the price button is left visible.
    /// </summary>
    public void StartingUp() {
      
        gachaNormalSize = gachaObject.transform.localScale;
        gachaObject.transform.localScale = Vector3.zero;
       

       
        gachaObject.gameObject.SetActive(false);
        gachaUIGroup.gameObject.SetActive(false);
        priceButton.gameObject.SetActive(true);
        selectToggle.gameObject.SetActive(false);
    }
    
    public void ActivateGacha() {
        StartCoroutine(EnterGachaMode());
    }

    public void DeactivateGacha() {

        StartCoroutine(ExitGachaMode());
    }

    /// <summary>
    /// The overlay blocks clicks while its raycastTarget is on. The tween runs backwards, the views
    /// swap once it stops, then it runs forwards and input is released. The character shrink and
    /// the gacha grow run together, but only the gacha grow is awaited.
    /// </summary>
    IEnumerator EnterGachaMode() {
        
        // Read before the character is scaled to zero, because ExitGachaMode grows it back to this
        // size.
        characterNormalSize = charManager.displayedCharacter.transform.localScale;
        selectToggle.isOn = false;
        selectToggle.gameObject.SetActive(false);
        priceButton.gameObject.SetActive(true);

        gachaObject.GetComponent<Animator>().SetTrigger("deactivate");

        fadeManager.fadeOverlay.raycastTarget = true;
        fadeManager.fadeTween.isBackwards = true;
        fadeManager.fadeTween.Play();

        while (fadeManager.fadeTween.IsPlaying()) {
            
            yield return new WaitForEndOfFrame();
        }

        charManager.displayedCharacter.SetActive(false);
        gachaObject.SetActive(true);
        mainUIGroup.gameObject.SetActive(false);

        StartCoroutine(scaleManager.Scale(charManager.displayedCharacter, characterNormalSize, Vector3.zero));
        yield return StartCoroutine(scaleManager.Scale(gachaObject, Vector3.zero, gachaNormalSize));

        gachaUIGroup.gameObject.SetActive(true);
        fadeManager.fadeTween.isBackwards = false;

        fadeManager.fadeTween.Play();
        
        while (fadeManager.fadeTween.IsPlaying()) {

            yield return new WaitForEndOfFrame();
        }

        fadeManager.fadeOverlay.raycastTarget = false;
        yield return null;
    }

    /// <summary>
    /// Settles any pending prize before the fade. The prize is marked unlocked (for ID 7 the key is
    /// Char7L). If the toggle is on, it replaces the displayed character and is stored as
    /// DISPLAY_CHAR.
    /// </summary>
    IEnumerator ExitGachaMode() {

      

        if(gachaResult != null) {
            PlayerPrefs.SetInt("Char" + gachaResultID + "L", 1);

            if(IsGachaSelected()) {

                charManager.chosenID = gachaResultID;
              
               
                // The outgoing character is reset to unit scale before the reference is swapped,
                // since the regrow below only applies to the new displayed character.
                charManager.displayedCharacter.transform.localScale = Vector3.one;
                charManager.displayedCharacter = gachaResult;
                charManager.currObjID = gachaResultID;
                

                PlayerPrefs.SetInt("DISPLAY_CHAR", gachaResultID);
                
            }

            gachaResult.transform.position = charDisplayLocation.transform.position;
            gachaResult.transform.rotation = Quaternion.Euler(charDisplayLocation.transform.eulerAngles);
            // The prize is parked at the display spot and hidden; if it was selected, it is now
            // the displayed character and is shown again further down.
            gachaResult.SetActive(false);
            gachaResult = null;
            // With both fields reset, a later exit skips this block until OpenGacha sets a new
            // prize.
            gachaResultID = 0;
        }

        fadeManager.fadeOverlay.raycastTarget = true;
        fadeManager.fadeTween.isBackwards = true;
        fadeManager.fadeTween.Play();

        
        
        while (fadeManager.fadeTween.IsPlaying()) {

            yield return new WaitForEndOfFrame();
        }

        gachaUIGroup.gameObject.SetActive(false);
      

        StartCoroutine(scaleManager.Scale(gachaObject, gachaNormalSize, Vector3.zero));
        gachaObject.SetActive(true);

        charManager.displayedCharacter.SetActive(true);
        // The displayed character, which may now be the prize, grows from zero to the size
        // recorded in EnterGachaMode.
        yield return StartCoroutine(scaleManager.Scale(charManager.displayedCharacter, Vector3.zero, characterNormalSize));
        fadeManager.fadeTween.isBackwards = false;
        fadeManager.fadeTween.Play();
        while (fadeManager.fadeTween.IsPlaying()) {

            yield return new WaitForEndOfFrame();
        }
        fadeManager.fadeOverlay.raycastTarget = false;
        mainUIGroup.gameObject.SetActive(true);
        yield return null;

    }


    /// <summary>
    /// Costs 500 gold stored in PlayerPrefs. With less than 500 it returns with nothing changed;
    /// with 1200 the balance becomes 700 and the gold label is refreshed.
    /// </summary>
    public void PlayGacha() {
        if(PlayerPrefs.GetInt("GOLD") < 500) {
            
            return;
        }
        PlayerPrefs.SetInt("GOLD", PlayerPrefs.GetInt("GOLD") - 500);
        PlayerData.PD.UpdateGoldText(PlayerPrefs.GetInt("GOLD").ToString());

        gachaObject.GetComponent<Animator>().SetTrigger("activate");
        gachaAudioSource.PlayOneShot(gachaSFX);

        StartCoroutine(OpenGacha());
    }

    /// <summary>
    /// The prize is chosen and stored at once but only placed and shown after a one-second wait.
    /// </summary>
    IEnumerator OpenGacha() {

        int randNum = DecideGachaResult();
        Vector3 contentNormalScale = gachaContents[randNum].transform.localScale;
        // A prefab whose scale is zero would grow to nothing, so it grows to unit scale instead.
        if (contentNormalScale == Vector3.zero) {
            contentNormalScale = Vector3.one;
        }
        priceButton.gameObject.SetActive(false);

        gachaResult = gachaContents[randNum];
        gachaResultID = gachaContentsID[randNum];
        yield return new WaitForSeconds(1f);
        // An exit during the wait has already saved and put away this prize.
        if (gachaResult == null) {
            yield break;
        }

        gachaResult.transform.position = gachaSpawnObject.transform.position;
        gachaResult.transform.rotation = Quaternion.Euler(gachaSpawnObject.transform.eulerAngles);
        gachaResult.transform.localScale = Vector3.zero;

        gachaResult.gameObject.SetActive(true);

        // Renderers still using the locked or palette material get usableMaterial before the prize
        // appears.
        ChangeMaterial(gachaResult, usableMaterial);

        yield return StartCoroutine(scaleManager.Scale(gachaResult, Vector3.zero, contentNormalScale));
        // The select toggle appears only after the prize has reached full size.
        selectToggle.gameObject.SetActive(true);
        yield return null;
    }

    /// <summary>
    /// The roll runs from 0 to 99, since integer Random.Range excludes its maximum. A roll of 0 to
    /// 60 (61 percent) picks index 0 to 8, 61 to 90 (30 percent) picks 9 to 11, and 91 to 99 (9
    /// percent) picks 12 to 15. A roll of 75, for example, returns 9, 10 or 11.
    /// </summary>
    private int DecideGachaResult() {

        int randNum = Mathf.FloorToInt(Random.Range(0, 100));

        
        if (randNum >= 0 && randNum <= 60) {
            
            return Mathf.FloorToInt(Random.Range(0, 9));
        }
        else if (randNum > 60 && randNum <= 90) {
           
            return Mathf.FloorToInt(Random.Range(9, 12));
        }
        else if(randNum > 90) {
            
            return Mathf.FloorToInt(Random.Range(12, 16));
        }
        else {
            Debug.LogError("DecideGachaResult -- Random.Range produced wrong number. Number: " + randNum);

            return 0;
        }
    }

    /// <summary>
    /// Only renderers whose material name matches one of the two listed names are swapped. Reading
    /// material gives each renderer its own copy, which Unity names with an Instance suffix, hence
    /// the suffix in the comparison.
    /// </summary>
    private void ChangeMaterial(GameObject go, Material targetMaterial) {

        SkinnedMeshRenderer[] skinMeshRend = go.GetComponentsInChildren<SkinnedMeshRenderer>();
        MeshRenderer[] meshRend = go.GetComponentsInChildren<MeshRenderer>();

        foreach (SkinnedMeshRenderer spr in skinMeshRend) {

            if(spr.material.name == "Locked Material (Instance)" || spr.material.name == "palette (Instance)") {
            
                spr.material = targetMaterial;
            }

        }

        foreach (MeshRenderer mr in meshRend) {

            if (mr.material.name == "Locked Material (Instance)" || mr.material.name == "palette (Instance)") {

                mr.material = targetMaterial;
            }
        }

    }

    /// <summary>
    /// Reports the toggle state, which decides in ExitGachaMode whether the prize becomes the
    /// displayed character.
    /// </summary>
    private bool IsGachaSelected() {

        if(selectToggle.isOn == true) {
            return true;
        }
        return false;

    }
}
