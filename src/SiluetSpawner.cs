/*
 * Scrolls three rows (top, middle and bottom) of repeated sprite clones. Start makes the requested
 * number of copies of each template, spaces them along x from the camera and hides the template.
 * While the game runs, Update moves each clone by its row speed times the game speed. Once a clone
 * passes the left edge, it is placed either after the previous clone in its row or just past the
 * right screen edge, whichever is farther right.
 */
using UnityEngine;
using b3Framework;

public class SiluetSpawner : MonoBehaviour {

	public GameObject top;
	public GameObject middle;
	public GameObject bottom;
	public float topGap = 1;
	public float middleGap = 15;
	public float bottomGap = 2;
	public Vector3 topSpeed;
	public Vector3 middleSpeed;
	public Vector3 bottomSpeed;
	public int numTopClones;
	public int numMiddleClones;
	public int numBottomClones;

	GameObject[] topClones;
	GameObject[] middleClones;
	GameObject[] bottomClones;
	float topWidth;
	float middleWidth;
	float bottomWidth;
	/// <summary>
	/// -123123 marks the value as not yet computed. Because it is static, half the screen width is
	/// worked out once and shared by every spawner.
	/// </summary>
	static float screenWidth = -123123;
	

	static LevelOverview overview;
	void Start () {
		if (overview == null) {
			overview = GameObject.Find("Overview").GetComponent<LevelOverview>();	// get a hook to the level overview
		}
		topClones = new GameObject[numTopClones];
		middleClones = new GameObject[numMiddleClones];
		bottomClones = new GameObject[numBottomClones];
		// Widths are stored as half the sprite width, so the spacing expressions below count in
		// half-widths.
		topWidth = b3Core.GetSpriteBounds(top).size.x/2;
		middleWidth = b3Core.GetSpriteBounds(middle).size.x/2;
		bottomWidth = b3Core.GetSpriteBounds(bottom).size.x/2;

		generateClones(ref topClones,ref top,numTopClones,topWidth,topGap);
		generateClones(ref middleClones,ref middle,numMiddleClones,middleWidth,middleGap);
		generateClones(ref bottomClones,ref bottom,numBottomClones,bottomWidth,bottomGap);
		if(screenWidth == -123123)
		{
			screenWidth = b3Core.actualScreenWidth/2;
		}

	}

	void Update () {
		if(overview.gameState == GameState.running)
		{
			for(int i = 0; i < numTopClones; i++)
			{
				moveObject(ref topClones,ref topClones[i],ref topSpeed,topWidth,topGap,numTopClones,i);
			}
			
			for(int i = 0; i < numMiddleClones; i++)
			{
				moveObject(ref middleClones,ref middleClones[i],ref middleSpeed,middleWidth,middleGap,numMiddleClones,i);
			}
			
			for(int i = 0; i < numBottomClones; i++)
			{
				moveObject(ref bottomClones,ref bottomClones[i],ref bottomSpeed,bottomWidth,bottomGap,numBottomClones,i);
			}
		}
	}

	void moveObject(ref GameObject[] clones , ref GameObject item , ref Vector3 speed,float width, float gap, int numClones, int index)
	{
		// A clone keeps moving until its local x falls below -screenWidth - width - 10, then it is
		// repositioned. For example, screenWidth 5 and width 2 give a limit of -17.
		if(item.transform.localPosition.x >= - screenWidth - width - 10)
		{
			item.transform.localPosition += speed*overview.gameSpeed*Time.deltaTime;
		}
		else
		{
			// Half the time the row's gap is used, otherwise a gap of 1.
			float nextGap = (UnityEngine.Random.value>0.5f)?gap:1;
			lastItem(ref clones,ref item,width,nextGap,numClones,index);
		}
		
	}

	
	void generateClones(ref GameObject[] clones,ref GameObject original , int maxClones, float width, float gap)
	{
		for(int i = 0; i < maxClones; i++)
		{		
			clones[i] = Instantiate(original);
			clones[i].transform.parent = this.transform;
			// Clone i is shifted by camera x + width*i*gap. For example, width 2 and gap 15 spread
			// the clones 30 apart.
			clones[i].transform.Translate(UnityEngine.Camera.main.transform.position.x + width*i*gap,0,0);	
		}
		// The template is hidden so only the clones show.
		original.SetActive (false);
	}
	
	
	
	void lastItem(ref GameObject[] clones,ref GameObject item , float width, float gap, int numClones, int index)
	{
		int previousIndex;
		if(index==0)
		{
			// Clone 0 follows the last clone, so each row wraps around as a ring.
			previousIndex = numClones -1;
		}
		else if(index==numClones)
		{
			previousIndex = 0;
		}
		else
		{
			previousIndex = index -1;
		}

		// If the previous clone still reaches the right screen edge, this clone goes width +
		// width*gap beyond it; otherwise it goes that far beyond the edge itself. For example,
		// previous at 12 with width 2 and gap 1 gives 16.
		if(clones[previousIndex].transform.position.x+width>= b3Core.actualScreenWidth/2 + UnityEngine.Camera.main.transform.position.x)
		{
			item.transform.position = new Vector3(width+width*gap+clones[previousIndex].transform.position.x
			                                      ,item.transform.position.y,item.transform.position.z);
		}
		else
		{	
			item.transform.position = new Vector3(UnityEngine.Camera.main.transform.position.x
			                                      +  b3Core.actualScreenWidth/2 
			                                      +width+width*gap,item.transform.position.y,item.transform.position.z);
		}
		
	}
}
