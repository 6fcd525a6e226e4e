/*
 * Runs the dialogue UI: text is typed one character per charTime with a sound, VertexJitter sets
 * the shake, and the background, speaker and prompt panels are shown or hidden. Message nodes call
 * displayStatement or displayPrompt, and each call first stops every coroutine here, so a new line
 * replaces the previous one mid-typing. Skipping uses a second coroutine that, after a 0.1 s
 * delay, fills in the whole text on any key press. Callers detect a finished line by comparing the
 * shown text with the full string.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using TMPro.Examples;
using UnityEngine;
using UnityEngine.UI;

public class DialogueDisplay : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI myText;
    [SerializeField] private float charTime;
    [SerializeField] private GameObject bg;
    [SerializeField] private GameObject sayerUI;
    [SerializeField] private Text sayerText;
    [SerializeField] private GameObject promptUI;
    [SerializeField] private float responseHeight;
    [SerializeField] private GameObject responseButton;
    [SerializeField] private VertexJitter vj;
    
    private SoundControllerScript soundController;
    /// <summary>
    /// Cleared at each new line and set 0.1 s later, so the key press that opened the line does not
    /// also skip it.
    /// </summary>
    private bool canDoSuddenEnd;

    // Start is called before the first frame update
    void Start()
    {
        soundController = GameObject.FindGameObjectWithTag("Player").GetComponent<SoundControllerScript>();
    }

    private void clear()
    {
        myText.text = "";
    }

    public void displayStatement(string content, string sayer, float shakiness, bool skippable)
    {
        disableSayer();
        // An empty sayer leaves the name panel hidden.
        if (!sayer.Equals(""))
        {
            enableSayer();
            sayerText.text = sayer;
        }
        enableBG();
        vj.CurveScale = shakiness;
        StopAllCoroutines();
        canDoSuddenEnd = false;
        // Typing and the skip watcher run side by side; the StopAllCoroutines above also ends any
        // earlier watcher.
        StartCoroutine(iterateThruMsg(content));
        if (skippable)
        {
            Invoke("enableSuddenEndBool", 0.1f);
            StartCoroutine(allowSuddenMsgEnd(content));
        }
    }

    public void displayStatement(string content, string sayer, float shakiness)
    {
        displayStatement(content, sayer, shakiness, true);
    }



    private void enableSuddenEndBool()
    {
        canDoSuddenEnd = true;
    }

    IEnumerator iterateThruMsg(string content)
    {
        clear();

        foreach (char c in content)
        {
            soundController.playSound("Char");

            myText.text += c;
            yield return new WaitForSeconds(charTime);
        }
    }

    IEnumerator allowSuddenMsgEnd(string content)
    {
        while (!hasCompleteMessage(content))
        {
            if (Input.anyKeyDown && canDoSuddenEnd)
            {
                myText.text = content;
                // Stopping all coroutines ends the typing and this loop together; the text already
                // equals content, so hasCompleteMessage now returns true.
                StopAllCoroutines();
            }
            yield return null;
        }
    }

    /// <summary>
    /// Exact comparison, so a partly typed line returns false until its last character is added.
    /// </summary>
    public bool hasCompleteMessage(string msg)
    {
        return myText.text.Equals(msg);
    }

    /// <summary>
    /// Unlike displayStatement, no skip watcher starts here, so prompt text always types out in
    /// full while PromptMessage builds the buttons at once.
    /// </summary>
    public void displayPrompt(PromptMessage pm, Message origMsg, float shakiness)
    {
        GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody2D>().velocity = Vector3.zero;
        disableSayer();
        enableBG();
        StopAllCoroutines();
        canDoSuddenEnd = false;
        vj.CurveScale = shakiness;
        Invoke("enableSuddenEndBool", 0.1f);
        StartCoroutine(iterateThruMsg(pm.content));
        enablePrompt();
        pm.setUpPrompt(promptUI, origMsg, responseHeight, responseButton);
    }

    public void disableBG()
    {
        if (bg.activeSelf)
        {
            // Closing the box also halts any typing still in progress.
            StopAllCoroutines();
            bg.SetActive(false);
        }
    }

    void enableBG()
    {
        if (!bg.activeSelf)
        {
            bg.SetActive(true);
        }
    }

    public void disableSayer()
    {
        if (sayerUI.activeSelf)
        {
            sayerUI.SetActive(false);
        }
    }

    void enableSayer()
    {
        if (!sayerUI.activeSelf)
        {
            sayerUI.SetActive(true);
        }
    }

    public void disablePrompt()
    {
        if (promptUI.activeSelf)
        {
            promptUI.SetActive(false);
        }
    }

    void enablePrompt()
    {
        if (!promptUI.activeSelf)
        {
            promptUI.SetActive(true);
        }
    }
}
