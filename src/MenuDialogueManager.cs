/*
 * Shows a speech bubble with a random line in the main menu, repeating while the menu stays on
 * screen. Start fills two line lists, hides the bubble and starts a timer coroutine that never
 * ends. Each time five seconds of visible menu pass, the timer runs the display coroutine and
 * waits for it to finish. The display coroutine picks a list by the selected object ID read from
 * the CharacterSelectionManager on the same GameObject, then hides the bubble after three seconds
 * or as soon as the menu is hidden.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;

/// <summary>
/// Menu dialogue manager.
/// This class manages the dialogue boxes in the main menu
/// </summary>
public class MenuDialogueManager : MonoBehaviour
{
    [SerializeField]
    private GameObject
        dialogueBubble,menuCanvas,menuButtons;
    [SerializeField]
    private Text dialogueTextbox;

    /// <summary>
    /// The special list is used when the selected object ID is 0, and every other ID uses the
    /// generic list.
    /// </summary>
    private List<string> genericCharacterDialogue, specialCharacterDialogue;

    /// <summary>
    /// Seconds a line stays shown, counted by ActivateMenuDialogue.
    /// </summary>
    private float dialogueDuration = 3.0f;

    private CharacterSelectionManager charSelManager;

	void Start()
    {
        genericCharacterDialogue = new List<string>();
        specialCharacterDialogue = new List<string>();

        #region GENERIC DIALOGUE
        genericCharacterDialogue.Add("I am the strongest!");
        genericCharacterDialogue.Add("What's up?");
        genericCharacterDialogue.Add("You ready?");
        genericCharacterDialogue.Add("Can't wait to kick some butts!");
        genericCharacterDialogue.Add("Quit idling!");
        genericCharacterDialogue.Add("Let's fight fair and square!");
        genericCharacterDialogue.Add("Please unlock other characters in the shop! I NEED FRIENDS!!!");
        genericCharacterDialogue.Add("Hi! I'm happy to see you again:)");
        #endregion

        #region SPECIAL DIALOGUE
        specialCharacterDialogue.Add("I will show you how great I am!");
        specialCharacterDialogue.Add("\"I am the greatest\", I said that even before I knew I was!");
        specialCharacterDialogue.Add("If you even dream of beating me, you'd better wake up and apologize!");
        specialCharacterDialogue.Add("I shook up the world! Me! Whee!");
        specialCharacterDialogue.Add("A man who has no imagination has no wings.");
        specialCharacterDialogue.Add("Live everyday as if it were your last because someday you're going to be right.");
        specialCharacterDialogue.Add("Merry Christmas!");
        specialCharacterDialogue.Add("You know you can submit your design characters? just email the developer!");
        specialCharacterDialogue.Add("Hi! I'm happy to see you again:)");
        specialCharacterDialogue.Add("Please unlock other characters in the shop! I NEED FRIENDS!!!");
        #endregion

        // Hidden until the timer first fires.
        dialogueBubble.gameObject.SetActive(false);

        charSelManager = GetComponent<CharacterSelectionManager>();

        StartCoroutine(ActivateMenuDialogueTimer());
	}

    IEnumerator ActivateMenuDialogueTimer()
    {
        // percentage is the fraction of the five-second wait that has passed, and at 1 or more a
        // line is shown.
        float timeStarted = Time.time, duration = 5.0f, percentage = 0;
        while (true)
        {
            #region DIALOGUE ACTIVATION TIMER
            if (percentage >= 1)
            {
                percentage = 0;
                timeStarted = Time.time;
                // timeStarted is reset before the dialogue runs, so its three seconds count toward
                // the next wait. With the menu visible, a new line starts about five seconds after
                // the previous one started, leaving roughly two seconds with no bubble.
                yield return StartCoroutine(ActivateMenuDialogue());
            }

            // While either menu object is inactive the wait keeps restarting, so a line appears
            // only after five unbroken seconds of visible menu.
            while (!menuButtons.activeInHierarchy || !menuCanvas.gameObject.activeInHierarchy)
            {
                percentage = 0;
                timeStarted = Time.time;
                yield return new WaitForEndOfFrame();
                continue;
            }

            float timeElapsed = Time.time - timeStarted;
            percentage = timeElapsed / duration;
            #endregion

            yield return new WaitForEndOfFrame();
        }
    }

    IEnumerator ActivateMenuDialogue()
    {
        int randNum;
        if (charSelManager.currObjID == 0)
        {
            // The int overload of Random.Range excludes the upper bound, so with ten special lines
            // the index runs from 0 to 9.
            randNum = Mathf.FloorToInt(UnityEngine.Random.Range(0, specialCharacterDialogue.Count));
            dialogueTextbox.text = specialCharacterDialogue[randNum];
        }

        else
        {
            randNum = Mathf.FloorToInt(UnityEngine.Random.Range(0, genericCharacterDialogue.Count));
            dialogueTextbox.text = genericCharacterDialogue[randNum];
        }

        dialogueBubble.gameObject.SetActive(true);

        float timer = 0;
        // timer sums frame times, so the bubble stays up until just over three seconds have
        // passed.
        while (timer <= dialogueDuration)
        {
            // Leaving the menu hides the bubble at once instead of waiting out the duration.
            if (!menuButtons.activeInHierarchy || !menuCanvas.gameObject.activeInHierarchy)
                break;
            yield return new WaitForEndOfFrame();
            timer += Time.deltaTime;
        }

        dialogueBubble.gameObject.SetActive(false);
    }
}
