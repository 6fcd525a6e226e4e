/*
 * A dialogue choice: it freezes the player, has DialogueDisplay type content, and builds one
 * button per entry in options. Clicking button i destroys all built buttons, hides the panel and
 * continues with nexts[i], passing on the message that started the chain. options and nexts are
 * parallel lists, so nexts needs at least as many entries as options.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PromptMessage : Message
{
    [SerializeField] private float shakiness;

    public string content;
    public List<string> options;
    public List<Message> nexts;

    /// <summary>
    /// Buttons built by setUpPrompt, destroyed together on a click.
    /// </summary>
    public List<GameObject> existingButtons;

    public PromptMessage(string content, List<string> options, List<Message> nexts)
    {
        this.content = content;
        this.options = options;
        this.nexts = nexts;
    }

    public override void HandleMessageDisplay()
    {
        if (playerController.enabled == true)
        {
            Animator anim = GameObject.FindGameObjectWithTag("Player").GetComponent<Animator>();
            if (anim != null)
            {
                anim.SetBool("Moving", false);
                anim.SetBool("Climbing", false);
                anim.SetBool("Pushing", false);
                anim.SetBool("Crawling", false);
            }

            playerController.messageInProg = true;
        
            playerController.stopMovement();
            playerController.enabled = false;

            messageStarted = true;

            dd.displayPrompt(this, this, shakiness);
        }
    }

    public override void HandleMessageDisplayHelp(Message orig)
    {
        dd.displayPrompt(this, orig, shakiness);
    }

    /// <summary>
    /// Resizes the panel to respHt per option and places copies of the template button;
    /// actualHeight scales to screen pixels against a 1080-pixel height. Example: 3 options, respHt
    /// 40, screen height 1080: the panel is 120 and the offsets are 90, 50 and 10.
    /// </summary>
    public void setUpPrompt(GameObject promptUI, Message orig, float respHt, GameObject button)
    {
        RectTransform rt = promptUI.GetComponent<RectTransform>();
        float rtHeight = respHt * options.Count;
        float actualHeight = rtHeight * (Screen.height/1080f);
        rt.sizeDelta = new Vector2(rt.sizeDelta.x, rtHeight);
        for (int i = 0; i < options.Count; i++)
        {
            // The first button sits 0.75 × the panel height above the template, and each later one
            // is one option's height lower.
            float translateBy = (actualHeight * 0.75f - (actualHeight / options.Count * i));
            GameObject tempButton = Instantiate(button, promptUI.transform);
            tempButton.GetComponent<RectTransform>().transform.position += new Vector3(0, translateBy, 0);
            tempButton.GetComponent<Text>().text = options[i];
            // A copy of i, so each listener keeps its own index and does not see the loop
            // variable's final value.
            int curNum = i;
            tempButton.GetComponent<Button>().onClick.AddListener(
                delegate { CustomButton_onClick(curNum, orig, promptUI); }
            );
            existingButtons.Add(tempButton);
        }
    }

    public void CustomButton_onClick(int id, Message orig, GameObject promptUI)
    {
        foreach (GameObject button in existingButtons)
        {
            Destroy(button);
        }
        promptUI.SetActive(false);
        nexts[id].HandleMessageDisplayHelp(orig);
    }
}
