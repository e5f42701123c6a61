/*
 * Shows one level entry's preview sprite, title text and padlock, found as children in Awake.
 */
using UnityEngine;

public class LevelItem : MonoBehaviour
{


    tk2dSprite preview;
    tk2dSprite padlock;
    tk2dTextMesh title;

    /// <summary>
    /// Unity runs Awake during Instantiate for active objects, so these references exist when
    /// LevelController calls the setters right after instantiating.
    /// </summary>
    void Awake()
    {
        preview = transform.FindChild("Preview").GetComponent<tk2dSprite>();
        title = transform.FindChild("Title").GetComponent<tk2dTextMesh>();
        padlock = transform.FindChild("Padlock").GetComponent<tk2dSprite>();
    }

    public void SetTitle(string newTitle)
    {
        title.text = newTitle;
    }

    public void SetPreview(string s)
    {
        preview.SetSprite(s);
    }

    public void ShowPadlock(bool visible)
    {
        if (visible)
            padlock.gameObject.SetActive(true);
        else
            padlock.gameObject.SetActive(false);
    }
}
