/*
 * Runs the main menu by raycasting from the mouse each frame: hovering the object tagged NewGame
 * or Credits shrinks its button graphics, a click on NewGame loads scene01 and a click on Credits
 * swaps the menu for the credits canvas. Escape swaps back and lets Start be clicked again. The
 * stored high score is shown on Start.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {
	
	public GameObject startButton;
	public GameObject creditsButton;
	
	public GameObject startButtonGraphics;
	public GameObject startButtonGraphics2;
	
	public GameObject creditsButtonGraphics;
	public GameObject creditsButtonGraphics2;
	
	public Transform STARTBUTTON;
	public Transform CREDITSBUTTON;
	
	public Animator StartsAnim;
	
	public AudioSource m_as;
	public AudioClip m_SelectSound;
	
	public bool canPlay1;
	public bool canPlay2;
	
	public bool canClickStart = true;
	
	public Text highScoreText;
	
	public GameObject creditCanvas;
	public GameObject menuCanvas;
	public GameObject titleScreen;
	public GameObject S;
	public GameObject C;
	
	private Ray ray;
	private RaycastHit hit;
	
	void Start () {
		
		canClickStart = true;

		// Reads the saved value under the key highscore, with 0 when none is stored.
		highScoreText.text = "$" + PlayerPrefs.GetInt ("highscore", 0);
		
		canPlay1 = true;
		canPlay2 = true;
		
		m_as = GetComponent <AudioSource> ();
		
		creditsButtonGraphics.transform.localScale = new Vector3 (2.08f, 2.08f, 2.08f);
		creditsButtonGraphics2.transform.localScale = new Vector3 (2.18f, 2.18f, 2.18f);
		startButtonGraphics.transform.localScale = new Vector3 (2.41f, 2.41f, 2.41f);
		startButtonGraphics2.transform.localScale = new Vector3 (2.41f, 2.41f, 2.41f);
	}
	
	void Update () {

		if(Input.GetKey(KeyCode.Escape))
		{
			canClickStart = true;
			
			menuCanvas.SetActive (true);
			creditCanvas.SetActive (false);
			titleScreen.SetActive (true);
			C.SetActive (true);
			S.SetActive (true);
		}

		ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		// When the ray hits nothing, no branch runs and the button graphics keep their last scale.
		if (Physics.Raycast (ray, out hit))
		{
			if (hit.transform.tag == "NewGame")
			{
				// The not-Credits branch below sets canPlay1 back to true in the same frame, so
				// this check passes on each hovered frame and a click loads the scene whenever it
				// lands, unless the credits are open.
				if(canPlay1)
				{
					canPlay1 = false;
					
					if(Input.GetMouseButtonDown(0) && canClickStart)
					{
						Application.LoadLevel("scene01");
					}
				}
				
				startButtonGraphics.transform.localScale = new Vector3(2f,2f,2f);
				startButtonGraphics2.transform.localScale = new Vector3(2f,2f,2f);
			}
			
			if (hit.transform.tag != "NewGame")
			{
				canPlay1 = true;
				
				startButtonGraphics.transform.localScale = new Vector3 (2.41f, 2.41f, 2.41f);
				startButtonGraphics2.transform.localScale = new Vector3 (2.41f, 2.41f, 2.41f);
			}
			
			if (hit.transform.tag == "Credits")
			{
				if(Input.GetMouseButtonDown(0))
				{
					// Blocks the start click while the credits are shown; Escape sets it back.
					canClickStart = false;
					
					menuCanvas.SetActive (false);
					creditCanvas.SetActive (true);
					titleScreen.SetActive (false);
					S.SetActive (false);
					C.SetActive (false);
				}
				
				creditsButtonGraphics.transform.localScale = new Vector3(1.68f, 1.68f, 1.68f);
				creditsButtonGraphics2.transform.localScale = new Vector3(1.74f, 1.74f, 1.74f);
			}
			
			if (hit.transform.tag != "Credits")
			{
				canPlay1 = true;
				
				creditsButtonGraphics.transform.localScale = new Vector3(2.08f, 2.08f, 2.08f);
				creditsButtonGraphics2.transform.localScale = new Vector3(2.18f, 2.18f, 2.18f);
			}
		}
	}

	public void PlaySelectSound()
	{
		m_as.clip = m_SelectSound;
		// PlayOneShot plays the clip without stopping one already playing, so quick repeated
		// selects overlap.
		m_as.PlayOneShot (m_SelectSound);
	}
}
