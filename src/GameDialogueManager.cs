/*
 * Shows a random speech line in a floating canvas above this object when it hits or is hit. Start
 * fills both line lists and creates the canvas, so the Activate methods rely on Start having run.
 * Each Activate call starts a coroutine with about a 35 percent chance. None starts while the
 * canvas is visible, so only one line shows at a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameDialogueManager : MonoBehaviour {

    List<string> getHitDialogues;
    List<string> hitDialogues;
    /// <summary>
    /// Seconds a line stays visible.
    /// </summary>
    float dialogueDuration = 2f;

    GameObject playerCanvas;
    Text dialogueTextbox;

	// Use this for initialization
	void Start () {
        getHitDialogues = new List<string>();
        hitDialogues = new List<string>();

        //Dialogues when getting hit
        getHitDialogues.Add("Ouch!");
        getHitDialogues.Add("Whoa!");
        getHitDialogues.Add("That hurt a lot!");
        getHitDialogues.Add("Is that all you've got?");
        getHitDialogues.Add("Even my sister can hit better than that!");
        getHitDialogues.Add("Do you even try, BRO?");
        getHitDialogues.Add("I will give you back twice!");
        getHitDialogues.Add("Help!");
        getHitDialogues.Add("Are you trying to kill me?!?!?!");
        getHitDialogues.Add("Please stop! :(");
        getHitDialogues.Add("Just get it done!");
        getHitDialogues.Add("I'm on my limit!");

        //Dialogues when hitting
        hitDialogues.Add("Take this!");
        hitDialogues.Add("Make BOXING GREAT AGAIN!!");
        hitDialogues.Add("Let's see if you can take THIS!");
        hitDialogues.Add("HOHOHO");
        hitDialogues.Add("Merry Christmas, BEACH!!");
        hitDialogues.Add("JUST GIVE UP ALREADY!");
        hitDialogues.Add("You are no match for me!");
        hitDialogues.Add("EZ GAME");
        hitDialogues.Add("So predictable!");
        hitDialogues.Add("Do you even try?");

        // Loads the PlayerCanvas prefab from Resources, parents it to this object at a fixed
        // offset above it, points its billboard at the main camera and starts it hidden. The first
        // Text found among its children receives the lines.
        playerCanvas = Instantiate(Resources.Load<GameObject>("PlayerCanvas"));
        playerCanvas.transform.SetParent(gameObject.transform);
        playerCanvas.transform.localPosition = new Vector3(0.125f, 1.9f, 0f);
        playerCanvas.GetComponent<CameraFacingBillboard>().m_Camera = Camera.main;
        dialogueTextbox = playerCanvas.GetComponentInChildren<Text>();
        playerCanvas.SetActive(false);

    }

    public void ActivateHitDialogue() {

        float randNum = Random.Range(0f, 1f);

        // The float roll lies between 0 and 1, so values below 0.35 give roughly a 35 percent
        // chance.
        if(randNum < 0.35f && playerCanvas.gameObject.activeInHierarchy == false) {
            StartCoroutine(HitDialogue());
        }

    }

    public void ActivateGetHitDialogue() {
        float randNum = Random.Range(0f, 1f);

        if (randNum < 0.35f && playerCanvas.gameObject.activeInHierarchy == false) {
            StartCoroutine(GetHitDialogue());
        }

    }

    IEnumerator HitDialogue() {

        // Integer Random.Range excludes the maximum, so the index runs from 0 to Count minus 1,
        // which is 0 to 9 for the ten hit lines.
        int randNum = Mathf.FloorToInt(Random.Range(0, hitDialogues.Count));
        dialogueTextbox.text = hitDialogues[randNum];

        playerCanvas.gameObject.SetActive(true);
        

        float d = 0;
        // Adds each frame's deltaTime until the total exceeds two seconds, which takes about 120
        // frames at 60 frames per second.
        while(d <= dialogueDuration) {
            yield return new WaitForEndOfFrame();
            d += Time.deltaTime;
        }

        playerCanvas.gameObject.SetActive(false);

        
        
    }

    IEnumerator GetHitDialogue() {

        // Same pick as HitDialogue, over the twelve get-hit lines, so the index is 0 to 11.
        int randNum = Mathf.FloorToInt(Random.Range(0, getHitDialogues.Count));
        dialogueTextbox.text = getHitDialogues[randNum];

        playerCanvas.gameObject.SetActive(true);

        float d = 0;
        while (d <= dialogueDuration) {
            yield return new WaitForEndOfFrame();

            d += Time.deltaTime;
        }

        // Hiding the canvas is what allows the next Activate call to start another line.
        playerCanvas.gameObject.SetActive(false);

        
    }
}
