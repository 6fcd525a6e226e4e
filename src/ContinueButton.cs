/*
 * Menu button that shows and loads the scene name saved in PlayerPrefs under "Scene", storing "Day
 * 1" when nothing is saved and hiding itself while that is the saved value.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ContinueButton : AVoidFunc
{
    Text txt;
    private void Start()
    {
        txt = GetComponent<Text>();

        if (!PlayerPrefs.HasKey("Scene"))
        {
            PlayerPrefs.SetString("Scene", "Day 1");
        }
    }

    void Update()
    {
        if (PlayerPrefs.GetString("Scene").Equals("Day 1"))
        {
            gameObject.SetActive(false);
        }

        txt.text = "Continue (" + PlayerPrefs.GetString("Scene") + ")";
    }

    public override void apply()
    {
        SceneManager.LoadScene(PlayerPrefs.GetString("Scene"));
    }
}
