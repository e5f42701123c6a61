/*
 * Runs the settings panel. Awake pairs each child of TabButtons with the child of TabContents that
 * has the same name, then calls Refresh to load the stored music, sound-effect and circle-guide
 * values into the controls. Start opens the Audio tab. The control handlers write changes straight
 * back into GameData and ask the menu overview to reapply the volume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using b3Framework;

public class SettingsController : MonoBehaviour {

    public MainMenuOverview overview;

    public tk2dUIScrollbar musicSlider;
    public tk2dUIScrollbar sfxSlider;

    public tk2dUIToggleControl circleGuide;

    public GameObject topLeft;
    public GameObject bottomLeft;

    /// <summary>
    /// Maps a tab name to a two-slot array: slot 0 is the tab button and slot 1 is its content
    /// object. ShowTab uses both slots of every entry, so each button needs a content child with
    /// the same name.
    /// </summary>
    private Dictionary<string, GameObject[]> tabs = new Dictionary<string, GameObject[]>();

    void Awake() {
        if (overview == null) {
            overview = GameObject.Find("Overview").GetComponent<MainMenuOverview>();
        }

        Setup();
    }

    void Start() {
        ShowTab("Audio");
    }

    void Setup() {
        foreach (Transform button in transform.FindChild("TabButtons").transform) {
            GameObject[] tab = new GameObject[2];
            tab[0] = button.gameObject;
            tab[0].GetComponent<tk2dUIItem>().OnRelease += delegate {
                ShowTab(tab[0].name);
            };
            tabs.Add(button.name, tab);
        }

        foreach (Transform content in transform.FindChild("TabContents").transform) {
            if (tabs.ContainsKey(content.name))
                tabs[content.name][1] = content.gameObject;
            else
                b3Log.LogError("Key:" + content.name + " - settings content not found!");
        }

        Refresh();
    }

    public void ShowTab(string selectedTab) {
        foreach (string key in tabs.Keys) {
            if (selectedTab == key) {
                tabs[key][0].GetComponent<b3Button>().Show();
                tabs[key][0].GetComponent<b3Button>().graphicSliced.color = GameData.hidden;
                tabs[key][1].SetActive(true);
                // The top-left object is hidden only on the Audio tab, and the bottom-left object
                // only on the About tab.
                topLeft.SetActive(key != "Audio");
                bottomLeft.SetActive(key != "About");
            }
            else {
                tabs[key][0].GetComponent<b3Button>().Hide(false);
                tabs[key][1].SetActive(false);
            }
        }
    }

    public void UpdateMusicVolume() {
        GameData.MusicVol = musicSlider.Value;
        overview.UpdateVolume();
    }

    public void UpdateSFXVolume() {
        GameData.SFXVol = sfxSlider.Value;
        overview.UpdateVolume();

        // Restarting the coroutine by name cancels any beep still pending. While the slider is
        // dragged, the sample beep plays once, 0.3 seconds after the last change.
        StopCoroutine("BleepSound");
        StartCoroutine("BleepSound");
    }

    IEnumerator BleepSound() {
        yield return new WaitForSeconds(0.3f);
        b3Audio.PlaySFX("beep1", 1f, false);
        yield return true;
    }

    public void CircleGuide() {
        GameData.CircleGuide = circleGuide.IsOn;
    }

    public void Refresh() {
        // The WithoutEvent setters stop the loading of stored values from raising the sliders'
        // change events.
        musicSlider.SetScrollPercentWithoutEvent(GameData.MusicVol);
        sfxSlider.SetScrollPercentWithoutEvent(GameData.SFXVol);
        circleGuide.IsOn = GameData.CircleGuide;
    }
}
