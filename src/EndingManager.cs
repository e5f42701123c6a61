using System.Collections;
using UnityEngine;
using b3Framework;

public class EndingManager : MonoBehaviour
{
    //In scene references
    public Transform topFlame;                  //Reference to the top of the ship's engine flames
    public Transform bottomFlame;               //Reference to the bottom of the ship's engine flames
    public GameObject pointing;                 //Reference to get "POINTING!"
    public GameObject getToTheShuttle;          //Get to the shuttle animation
    public GameObject returnToEarth;            //Reference to the ship that will animate leaving the planet
    public GameObject turbineAudio;             //Reference to the turbine humming
    public tk2dTextMesh text;                   //Reference to the "THANK YOU FOR PLAYING!"

    /// <summary>
    /// Both flames use the same scale in turn. z stays 1, so only width and height flicker.
    /// </summary>
    private Vector3[] flameScale = { new Vector3(1.0f, 1.0f, 1.0f), new Vector3(0.75f, 0.9f, 1.0f), new Vector3(0.7f, 0.7f, 1.0f) };
    private int count;                          //Iterator for looping through flame animation
    private Color colour;                       //Holds the text's color information

    // Use this for initialization
    void Start ()
    {
        //If the text isn't assigned, find it ourselves
        if (text == null)
        { text = GameObject.Find("ReturnToEarth").transform.FindChild("Text").GetComponent<tk2dTextMesh>(); }

        //Store the text's color and set it to fade-out (fully transparent)
        colour = text.color;
        // Alpha starts at 0 so FadeIn ramps up from fully transparent.
        colour.a = 0.0f;
        text.color = colour;
        
        //If you're working in a scene without scripted references
        if (pointing==null)
        { pointing = GameObject.Find("Pointing"); }

        if (getToTheShuttle == null)
        { getToTheShuttle = GameObject.Find("GetToTheShuttle"); }
            // Hidden at start whether it was assigned or found. PlayGetToTheShuttle shows it
            // again.
            getToTheShuttle.SetActive(false);

        if (returnToEarth == null)
        { returnToEarth = GameObject.Find("ReturnToEarth"); }
            // Hidden at start. PlayReturnToEarth shows it.
            returnToEarth.SetActive(false);

        if (turbineAudio == null)
        { turbineAudio = GameObject.Find("Turbine"); }
            turbineAudio.SetActive(false);

        //Set the engine flames to be the space pod this time and not the shuttle
        if (topFlame == null || bottomFlame == null)
        {
            //Set the flame variable to the Space Pod
            topFlame = getToTheShuttle.transform.FindChild("Escape_Pod_MAIN").FindChild("Flames").FindChild("Top Flame");
            // Both flames are replaced together. Bottom Flame is a sibling of Top Flame under the
            // same Flames parent.
            bottomFlame = topFlame.parent.FindChild("Bottom Flame");
        }

        // Skipped when no GameManager instance exists.
        if (GameManager._instance != null)
        { GameManager.OpenShutters(); }

        b3Ads.instance.hide();
        AnimatorTimeline.Play("Pointing", false);
        GameData.LevelState(16,"Playable");
    }

    public void PlayGetToTheShuttle()
    {
        getToTheShuttle.SetActive(true);
        AnimatorTimeline.Play("GetToTheShuttle", false);
    }

    public void PlayAsteroids()
    {
        AnimatorTimeline.Play("Asteroids", true);
    }

    public void PlayReturnToEarth()
    {
        //Cancel blinking animation
        CancelInvoke("FlameAnimation");

        //Turn off getToTheShuttle, enable returnToEarth
        getToTheShuttle.SetActive(false);
        // The pod's flames are now inactive, so the flame references must be re-pointed before
        // PlayFlames.
        returnToEarth.SetActive(true);

        //Set the flames to be the returning ship's this time
        topFlame = returnToEarth.transform.FindChild("Escape_Pod_MAIN").FindChild("Flames").FindChild("Top Flame");
        bottomFlame = topFlame.parent.FindChild("Bottom Flame");

        //Start the timeline animation
        AnimatorTimeline.Play("ReturnToEarth", false);

        //Start the flame animation
        PlayFlames();
    }

    //Iterate through the scale animation at a fixed rate
    public void PlayFlames()
    {
        // Restart at index 0 so each cycle begins at full scale (1, 1, 1).
        count = 0;
        // Runs every 0.2 s, so the three scales repeat every 0.6 s. A second call without
        // CancelInvoke adds another repeat, which is why PlayReturnToEarth cancels first.
        InvokeRepeating("FlameAnimation", 0.0f, 0.2f);
    }

    //Apply a scale
    private void FlameAnimation()
    {
        // Wrap before indexing so count stays within 0..2.
        if (count == flameScale.Length)
        { count = 0; }

        topFlame.localScale = flameScale[count];
        bottomFlame.localScale = flameScale[count];
        count++;
    }

    //set up the text to be visible
    public void FadeText()
    {
        InvokeRepeating("FadeIn", 0.0f, 0.05f);
    }

    //Apply a fade-in step
    private void FadeIn()
    {
        // Adds 0.025 every 0.05 s, so about 40 steps, roughly 2 s from 0 to 1.
        colour.a += 0.025f;
        text.color = colour;

        if (colour.a >= 1.0f)
        {
            // Stop before loading so LoadMenu is started once.
            CancelInvoke("FadeIn");
            StartCoroutine(LoadMenu());
        }
    }

    //Load the main menu after a 3 second delay
    public IEnumerator LoadMenu()
    {
        yield return new WaitForSeconds(3.0f);

        GameManager.CenterShutters();

        // Teardown and the menu load run inside the callback given to CloseShutters, not right
        // after this call.
        GameManager.CloseShutters(()=>
        {
            GameManager.unloadEnding();
            StartCoroutine(GameManager._instance.loadMainMenu());
            //cleanup all objects from this scene when done
            UnloadEnding();
        });


     }
	
     //Remove all game objects from this scene that could be re-created in the proper menu scene
	public void UnloadEnding ()
    {
		Destroy(this.pointing);
        Destroy(this.getToTheShuttle);
        Destroy(this.returnToEarth);
        Destroy(this.turbineAudio);
        Destroy(this.text);
     }
}
