/*
 * Registers itself as GameManager.tip on Awake and writes to its tk2dTextMesh, or to a UI Text
 * when there is none. First boot writes a fixed data-privacy notice; otherwise it shows a random
 * fact from config.
 */
using UnityEngine;

public class randomTip : MonoBehaviour {

	void Awake()
	{
		GameManager.tip = this;
	}

	public void FirstBoot()
	{
		if (GetComponent<tk2dTextMesh>() != null)
		{
			GetComponent<tk2dTextMesh>().text =  "JetSpin Hustle does not collect or store any of your personal information on its servers. Deleting the game or changing device will delete all of your saved data.";
		}
		else
		{
			GetComponent<UnityEngine.UI.Text>().text = "JetSpin Hustle does not collect or store any of your personal information on its servers. Deleting the game or changing device will delete all of your saved data.";
		}
	}

	public void newTip()
	{
		if (GetComponent<tk2dTextMesh>() != null)
		{
			// The int Random.Range excludes Count, so any list index can be picked.
			GetComponent<tk2dTextMesh>().text =  "^cfc0fFACT^cffff " + GameData.Config["Fact", "JetSpinHustle", "Any"][Random.Range( 0, GameData.Config["Fact", "JetSpinHustle", "Any"].Count)];
		}
		else
		{
			GetComponent<UnityEngine.UI.Text>().text = "<size=14><color=#ffc03e>FACT</color>"+ GameData.Config["Fact", "JetSpinHustle", "Any"][Random.Range( 0, GameData.Config["Fact", "JetSpinHustle", "Any"].Count)] + "</size>";
		}	
	}
}
