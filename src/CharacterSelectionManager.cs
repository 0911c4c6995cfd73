/*
 * Runs a character showcase and shop. At start it spawns one hidden instance of each character
 * prefab and shows the saved one, and the player swipes or uses the arrow keys to cycle through
 * them under a spotlight. PlayerPrefs holds the lock state for each index under "Char{i}L" (1
 * unlocked, 0 locked) and the chosen index under "DISPLAY_CHAR". A change shrinks the spotlight,
 * swaps the active instance, updates the lock or select UI and grows the spotlight back. The
 * isSwiping flag lets only one change run at a time, and the enter and exit transitions swap the
 * menu and shop buttons behind a fade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CharacterSelectionManager : MonoBehaviour
{
    /* Player Characters */
    [SerializeField] List<GameObject> playerCharactersPrefabs;
    /// <summary>
    /// Spawned instances in prefab order, so index i here matches the lock key "Char{i}L" and the
    /// DISPLAY_CHAR value.
    /// </summary>
    [HideInInspector] public List<GameObject> playerCharacters;

    [SerializeField] GameObject spotlightObject;
    [SerializeField] GameObject prefabSpawnLocation;
    [SerializeField] GameObject menuButtons;
    [SerializeField] GameObject shopButtons;
    [SerializeField] GameObject lockImage;
    [SerializeField] GameObject priceButton;
    [SerializeField] GameObject selectToggle;
    [SerializeField] SpawnManager spawnManager;

    [SerializeField] Material lockedMaterial;
    [SerializeField] Material usableMaterial;

    MenuSwipeDetector swipeDet;
    ScalingManager scaleManager;
    GachaManager gachaManager;
    CountdownManager countdownManager;
    /// <summary>
    /// currObjID is the index on show while browsing, and chosenID is the saved selection; they
    /// differ while browsing, and leaving the shop switches the display back to chosenID.
    /// </summary>
    public int currObjID;
    /// <summary>
    /// True while a change coroutine runs, which blocks new changes; each change coroutine clears
    /// it at its end.
    /// </summary>
    public bool isSwiping;
    Vector3 spotlightNormalSize;
    /// <summary>
    /// Zero x and y with the original z, so the spotlight closes to nothing in the plane while its
    /// depth stays the same.
    /// </summary>
    Vector3 spotlightTargetSize;

    public GameObject displayedCharacter;

    /// <summary>
    /// Update only reacts to arrows and swipes while this is true; EnterTransition sets it and
    /// ExitTransition clears it.
    /// </summary>
    bool isEnteringCharacterSelection;

    public int chosenID;
    public Text characterName;

    FadeManager fadeManager;

    // Start is called before the first frame update
    void Start()
    {
        swipeDet = GetComponent<MenuSwipeDetector>();
        scaleManager = GetComponent<ScalingManager>();
        gachaManager = GetComponent<GachaManager>();
        countdownManager = spawnManager.GetComponent<CountdownManager>();
        fadeManager = GetComponent<FadeManager>();
        currObjID = 0;
        chosenID = 0;
        isSwiping = false;
        isEnteringCharacterSelection = false;

        spotlightNormalSize = spotlightObject.transform.localScale;
        spotlightTargetSize = new Vector3(0.0f, 0.0f, spotlightObject.transform.localScale.z);

        priceButton.SetActive(false);

        // Must follow the lookups above, because spawning hands each instance to gachaManager.
        StartingUp();
    }

    // Update is called once per frame
    void Update()
    {
        // Right moves to the previous character and left to the next. The swipe direction stays
        // set until the change coroutine clears it at its end, and isSwiping stops a second
        // coroutine from starting meanwhile.
        if (Input.GetKeyDown(KeyCode.RightArrow) || swipeDet.swipeDirection == "RIGHT")
        {
            if (!isSwiping && isEnteringCharacterSelection)
            {
                isSwiping = true;
                StartCoroutine(PreviousCharacter());
            }
        }

        if (Input.GetKeyDown(KeyCode.LeftArrow) || swipeDet.swipeDirection == "LEFT")
        {
            if (!isSwiping && isEnteringCharacterSelection)
            {
                isSwiping = true;
                StartCoroutine(NextCharacter());
            }
        }
    }

    void StartingUp()
    {
        // Only a first run lacks Char0L; it then unlocks index 0 and locks indexes 1 to 15.
        if (PlayerPrefs.HasKey("Char0L") != true) { SetUpDefaultCharacterLock(); }
        // The count check stops a second call from spawning a duplicate set.
        if (playerCharacters.Count == 0) { InstantiatePlayerCharacters(); }

        DisplayDefaultCharacter();
    }

    void SetUpDefaultCharacterLock()
    {
        PlayerPrefs.SetInt("Char0L", 1);
        PlayerPrefs.SetInt("Char1L", 0);
        PlayerPrefs.SetInt("Char2L", 0);
        PlayerPrefs.SetInt("Char3L", 0);
        PlayerPrefs.SetInt("Char4L", 0);
        PlayerPrefs.SetInt("Char5L", 0);
        PlayerPrefs.SetInt("Char6L", 0);
        PlayerPrefs.SetInt("Char7L", 0);
        PlayerPrefs.SetInt("Char8L", 0);
        PlayerPrefs.SetInt("Char9L", 0);
        PlayerPrefs.SetInt("Char10L", 0);
        PlayerPrefs.SetInt("Char11L", 0);
        PlayerPrefs.SetInt("Char12L", 0);
        PlayerPrefs.SetInt("Char13L", 0);
        PlayerPrefs.SetInt("Char14L", 0);
        PlayerPrefs.SetInt("Char15L", 0);
    }

    void LoadPlayerCharacters()
    {
        // Reads resource paths from "Char1", "Char2" and so on until a key is missing, and appends
        // each loaded prefab; index 0 is never read here.
        for (int i = 1; PlayerPrefs.HasKey("Char" + i); i++)
        {
            Debug.Log("PlayerPrefs Char" + i + ": " + PlayerPrefs.HasKey("Char" + i));
            playerCharactersPrefabs.Add(Resources.Load<GameObject>(PlayerPrefs.GetString("Char" + i)));
        }
    }

    void InstantiatePlayerCharacters()
    {
        for (int i = 0; i < playerCharactersPrefabs.Count; i++)
        {
            // Every instance spawns at the same point with no rotation; only one is active at a
            // time, so they do not show together.
            GameObject playerCharacter = Instantiate(playerCharactersPrefabs[i], prefabSpawnLocation.transform.position, Quaternion.Euler(Vector3.zero));
            if (PlayerPrefs.GetInt("Char" + i + "L") == 0) { ChangeMaterial(playerCharacter, lockedMaterial); }
            else { ChangeMaterial(playerCharacter, usableMaterial); }

            // Each instance is passed to gachaManager with its index, one after another.
            gachaManager.GachaContent = playerCharacter;
            gachaManager.ContentID = i;

            playerCharacter.SetActive(false);
            playerCharacters.Add(playerCharacter);
        }
    }

    /// <summary>
    /// These button entry points check only isSwiping, not whether the shop is open.
    /// </summary>
    public void PrevChar()
    {
        if (isSwiping == true) { return; }
        isSwiping = true;
        StartCoroutine(PreviousCharacter());
    }

    public void NextChar()
    {
        if (isSwiping == true) { return; }
        isSwiping = true;
        StartCoroutine(NextCharacter());
    }

    public void EnterCharacterSelection()
    {
        StartCoroutine(EnterTransition());
    }

    public void ExitCharacterSelection() { StartCoroutine(ExitTransition()); }

    /// <summary>
    /// The fade covers the screen (tween played backwards), and the overlay blocks clicks while the
    /// buttons are swapped underneath. The fade then clears and clicks are released.
    /// </summary>
    IEnumerator EnterTransition()
    {
        isEnteringCharacterSelection = true;
        fadeManager.fadeOverlay.raycastTarget = true;
        fadeManager.fadeTween.isBackwards = true;
        fadeManager.fadeTween.Play();

        while (fadeManager.fadeTween.IsPlaying())
        {
            yield return new WaitForEndOfFrame();
        }

        menuButtons.gameObject.SetActive(false);

        CheckCharacterAvailability();
        // Instantiate appends "(Clone)" to names, so it is stripped for display.
        characterName.text = displayedCharacter.name.Replace("(Clone)", string.Empty);
        shopButtons.gameObject.SetActive(true);

        fadeManager.fadeTween.isBackwards = false;
        fadeManager.fadeTween.Play();
        while (fadeManager.fadeTween.IsPlaying())
        {
            yield return new WaitForEndOfFrame();
        }
        fadeManager.fadeOverlay.raycastTarget = false;
    }

    IEnumerator ExitTransition()
    {
        isEnteringCharacterSelection = false;
        fadeManager.fadeOverlay.raycastTarget = true;
        fadeManager.fadeTween.isBackwards = true;
        fadeManager.fadeTween.Play();

        while (fadeManager.fadeTween.IsPlaying())
        {
            yield return new WaitForEndOfFrame();
        }

        shopButtons.gameObject.SetActive(false);

        // If the player browsed away from the saved choice, the chosen character is restored while
        // the screen is still covered.
        if (chosenID != currObjID)
        {
            yield return StartCoroutine(ChangeDisplayedCharacter());
        }


        menuButtons.gameObject.SetActive(true);

        fadeManager.fadeTween.isBackwards = false;
        fadeManager.fadeTween.Play();
        while (fadeManager.fadeTween.IsPlaying())
        {
            yield return new WaitForEndOfFrame();
        }
        fadeManager.fadeOverlay.raycastTarget = false;

        yield return null;
    }

    /// <summary>
    /// Only the first material of each renderer is checked. Reading renderer.material gives a
    /// per-renderer copy whose name ends in " (Instance)", so a renderer is swapped only if its
    /// current material is named "Locked Material" or "palette". Other materials are left alone.
    /// </summary>
    void ChangeMaterial(GameObject go, Material targetMaterial)
    {
        SkinnedMeshRenderer[] allSkinnedMeshRenderers = go.GetComponentsInChildren<SkinnedMeshRenderer>();
        MeshRenderer[] allMeshRenderers = go.GetComponentsInChildren<MeshRenderer>();

        foreach (SkinnedMeshRenderer renderer in allSkinnedMeshRenderers)
        {
            if (renderer.material.name == "Locked Material (Instance)" 
                || renderer.material.name == "palette (Instance)")
            {
                renderer.material = targetMaterial; 
            }
        }

        foreach (MeshRenderer renderer in allMeshRenderers)
        {
            if (renderer.material.name == "Locked Material (Instance)"
                || renderer.material.name == "palette (Instance)") 
            { 
                renderer.material = targetMaterial; 
            }
        }
    }

    /// <summary>
    /// GetInt returns 0 for a missing key, so a first run shows index 0; a saved index must be
    /// below the instance count.
    /// </summary>
    void DisplayDefaultCharacter()
    {
        displayedCharacter = playerCharacters[PlayerPrefs.GetInt("DISPLAY_CHAR")];
        currObjID = PlayerPrefs.GetInt("DISPLAY_CHAR");
        chosenID = PlayerPrefs.GetInt("DISPLAY_CHAR");
        playerCharacters[currObjID].gameObject.SetActive(true);
    }

    /// <summary>
    /// A value of 0 shows the lock and hides the toggle. A value of 1 hides the lock and the price
    /// button and shows the toggle in sync with the selection. Any other value changes nothing.
    /// </summary>
    void CheckCharacterAvailability()
    {
        if (PlayerPrefs.GetInt("Char" + currObjID + "L") == 0)
        {
            lockImage.SetActive(true);
            selectToggle.SetActive(false);
        }
        else if (PlayerPrefs.GetInt("Char" + currObjID + "L") == 1)
        {
            lockImage.SetActive(false);
            CheckIfSelected();
            selectToggle.SetActive(true);
            priceButton.SetActive(false);
        }
    }

    void CheckIfSelected()
    {
        if (currObjID == chosenID) { selectToggle.GetComponent<Toggle>().isOn = true; }
        else selectToggle.GetComponent<Toggle>().isOn = false;
    }

    /// <summary>
    /// Only turning the toggle on has an effect; it saves the current index so the choice survives
    /// restarts, and turning it off keeps the old choice.
    /// </summary>
    public void ChangeSelectedCharacter()
    {
        if (selectToggle.GetComponent<Toggle>().isOn)
        {
            chosenID = currObjID;
            PlayerPrefs.SetInt("DISPLAY_CHAR", chosenID);
        }
    }

    /// <summary>
    /// Unlocks the shown index in PlayerPrefs, recolours the instance and refreshes the lock and
    /// select UI.
    /// </summary>
    public void BuyCharacter()
    {
        PlayerPrefs.SetInt("Char" + currObjID + "L", 1);
        ChangeMaterial(displayedCharacter, usableMaterial);
        CheckCharacterAvailability();
    }

    /// <summary>
    /// Moves the display back to chosenID, swapping indexes while the spotlight is closed.
    /// </summary>
    IEnumerator ChangeDisplayedCharacter()
    {
        isSwiping = true;
        playerCharacters[currObjID].gameObject.SetActive(false);
        yield return StartCoroutine(scaleManager.Scale(spotlightObject, spotlightNormalSize, spotlightTargetSize));
        currObjID = chosenID;
        yield return StartCoroutine(scaleManager.Scale(spotlightObject, spotlightTargetSize, spotlightNormalSize));
        playerCharacters[currObjID].gameObject.SetActive(true);
        displayedCharacter = playerCharacters[currObjID];
        isSwiping = false;
        yield return null;
    }

    /// <summary>
    /// The old instance hides and the spotlight closes, then the index, name and lock UI update,
    /// and the new instance shows once the spotlight reopens. With 16 characters, index 0 wraps to
    /// 15.
    /// </summary>
    IEnumerator PreviousCharacter()
    {
        playerCharacters[currObjID].gameObject.SetActive(false);
        yield return StartCoroutine(scaleManager.Scale(spotlightObject, spotlightNormalSize, spotlightTargetSize));

        if (currObjID == 0) { currObjID = playerCharacters.Count - 1; }
        else { currObjID--; }
        characterName.text = playerCharacters[currObjID].name.Replace("(Clone)", string.Empty);

        CheckCharacterAvailability();

        yield return StartCoroutine(scaleManager.Scale(spotlightObject, spotlightTargetSize, spotlightNormalSize));
        playerCharacters[currObjID].gameObject.SetActive(true);
        displayedCharacter = playerCharacters[currObjID];

        // Clears the swipe so Update does not start the same change again next frame.
        swipeDet.swipeDirection = string.Empty;

        isSwiping = false;
        yield return null;
    }

    /// <summary>
    /// Same sequence as PreviousCharacter in the other direction; with 16 characters, index 15
    /// wraps to 0.
    /// </summary>
    IEnumerator NextCharacter()
    {
        playerCharacters[currObjID].gameObject.SetActive(false);
        yield return StartCoroutine(scaleManager.Scale(spotlightObject, spotlightNormalSize, spotlightTargetSize));

        if (currObjID == playerCharacters.Count - 1) { currObjID = 0; }
        else { currObjID++; }
        characterName.text = playerCharacters[currObjID].name.Replace("(Clone)", string.Empty);

        CheckCharacterAvailability();

        yield return StartCoroutine(scaleManager.Scale(spotlightObject, spotlightTargetSize, spotlightNormalSize));
        playerCharacters[currObjID].gameObject.SetActive(true);
        displayedCharacter = playerCharacters[currObjID];

        swipeDet.swipeDirection = string.Empty;

        isSwiping = false;
        yield return null;
    }

    /// <summary>
    /// Scales the shown instance from its current size down to zero through scaleManager.
    /// </summary>
    IEnumerator ShrinkDisplayedCharacter()
    {
        yield return StartCoroutine(scaleManager.Scale(displayedCharacter, displayedCharacter.transform.localScale, Vector3.zero));
    }
}
