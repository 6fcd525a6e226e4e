/*
 * Drives a UI Image's alpha to cover screen transitions. Each public entry stops any running
 * fade-out and raises alpha by about one per second until the image is opaque. It then runs a
 * callback: an AVoidFunc, a Message, or a Message followed by an action. Finally it restarts the
 * fade-out that lowers alpha back to zero. Start must run first because it caches the Image, and
 * fadeOut is always started and stopped by its string name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Fade : MonoBehaviour
{
    Image myImage;
    [SerializeField] bool fadesInAtStart;

    void Start() {
        myImage = GetComponent<Image>();

        if (fadesInAtStart) {
            myImage.color = new Color(myImage.color.r, myImage.color.g, myImage.color.b, 1);
            // The image begins fully opaque and then clears, so the scene is revealed at start.
            StartCoroutine("fadeOut");
        }
    }

    public void doFade(AVoidFunc function) {
        // Stopping the fade-out first keeps it from lowering alpha while the fade-in raises it.
        // Only a coroutine started by its string name can be stopped this way.
        StopCoroutine("fadeOut");
        StartCoroutine(fadeAction(function));
    }

    private IEnumerator fadeAction(AVoidFunc function) {
        while (myImage.color.a < 1) {
            // At 60 fps each step adds about 0.0167, so a clear image turns opaque after about one
            // second; the last step may push alpha past 1.
            myImage.color = myImage.color + new Color(0, 0, 0, 1f * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        function.apply();
        StartCoroutine("fadeOut");
        
    }

    public void doMessageFade(Message msg) {
        StopCoroutine("fadeOut");
        StartCoroutine(fadeMessage(msg));
    }

    private IEnumerator fadeMessage(Message msg) {
        while (myImage.color.a < 1) {
            myImage.color = myImage.color + new Color(0, 0, 0, 1f * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        msg.HandleMessageDisplay();
        // Keeps the screen dark until the message sets messageStarted back to false.
        yield return new WaitUntil(() => msg.messageStarted == false);
        StartCoroutine("fadeOut");
    }

    public void doMessageActionFade(MessageAction ma) {
        StopCoroutine("fadeOut");
        StartCoroutine(fadeMessageAction(ma));
    }

    private IEnumerator fadeMessageAction(MessageAction ma) {
        while (myImage.color.a < 1) {
            myImage.color = myImage.color + new Color(0, 0, 0, 1f * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        ma.msg.HandleMessageDisplay();
        yield return new WaitUntil(() => ma.msg.messageStarted == false);
        // The action runs only after the message has closed, while the screen is still opaque.
        ma.action.apply();
        StartCoroutine("fadeOut");
    }

    private IEnumerator fadeOut() {
        while (myImage.color.a > 0) {
            myImage.color = myImage.color - new Color(0, 0, 0, 1f * Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
        
    }
}
