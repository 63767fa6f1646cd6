/*
 * Drives the player's flail: it smashes tagged trees and buildings on contact, runs the timed
 * boost with its shield, effects and music, and owns the hit pause that freezes game time. Update
 * watches the public boost timer: a positive value starts the boost on the first frame the shield
 * is inactive, counts it down and shows it in two text labels, and once it reaches zero everything
 * is reset. Collisions hide the struck object, spawn debris and, for buildings, add score and time
 * and start the pause. Start finds the texts, camera, Canvas and SoundEffects objects by name and
 * must run before the rest.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Flail : MonoBehaviour {

	private AudioSource m_AudioSource;

	public AudioClip m_HitSound;
	public AudioClip m_ExplosionSound;
	public AudioClip m_CarHitSound;
	public AudioClip m_BuildingExplosionSound;

	public AudioClip decreaseSize;

	private CameraShake m_camShake;
	private Score m_scores;
	private Sounds m_sounds;
	public GameObject m_dollarParticle;
	private Rigidbody m_rg;
	
	private CameraPlayer m_camScript;
	private Camera m_cam;
	
	public GameObject m_PowerUp_GrowFlail;
	public GameObject m_PowerUp_Boost;
	
	public GameObject speedParticles1;
	public GameObject speedParticles2;
	public GameObject speedParticles3;
	
	public GameObject shield;
	public GameObject car;
	
	public GameObject[] treePieces;
	public GameObject[] buildingPieces;
	public GameObject[] building2Pieces;
	public GameObject[] building3Pieces;
	public GameObject[] building4Pieces;
	
	public GameObject quadFar;
	public GameObject quadClose;
	
	private Text turbo;
	private Text turbo1;
	
	public GameObject moneyMultiplier;
	public GameObject moneyMultiplier2;

	/// <summary>
	/// Seconds of boost left; any positive value starts a boost in the next Update, which lowers it
	/// by Time.deltaTime each frame.
	/// </summary>
	public float m_BoostTimeLeft_NotRounded;
	private float m_BoostTimeLeft_Rounded;
	public bool m_ScoreMultiplier;
	private Material carMat;
	private Material carMatNormal;
	private Color normalColor;
	
	/// <summary>
	/// Set while PauseFX holds the time scale at 0, so only one pause runs at a time.
	/// </summary>
	public bool pauseFXisON = false;

	private Transform m_colPos;
	private GameObject m_colObj;

	void Start () {
		
		turbo = GameObject.Find ("TextTurboTime").GetComponent<Text> ();
		turbo1 = GameObject.Find ("TextTurboTime1").GetComponent<Text> ();
		
		m_sounds = GameObject.Find ("SoundEffects").GetComponent <Sounds> ();
		m_camShake = GameObject.Find ("Main Camera").GetComponent <CameraShake> ();
		m_camScript = GameObject.Find ("Main Camera").GetComponent <CameraPlayer> ();
		m_scores = GameObject.Find ("Canvas").GetComponent <Score> ();
		m_cam = GameObject.Find ("Main Camera").GetComponent <Camera> ();
		
		m_AudioSource = GetComponent <AudioSource> ();
		m_rg = GetComponent <Rigidbody> ();
		
		// Renderer.material gives this renderer its own material instance, so colour changes
		// affect only this car.
		carMat = car.GetComponent<Renderer>().material;
		carMatNormal = car.GetComponent<Renderer> ().material;
		normalColor = carMatNormal.color;
		
		m_BoostTimeLeft_NotRounded = 0f;
		m_BoostTimeLeft_Rounded = 0f;
		
		shield.SetActive (false);
	}

	void Update () {
		if (m_BoostTimeLeft_NotRounded > 0f)
		{
			m_ScoreMultiplier = true;
			// Green and blue are fixed at 1 and only red varies, giving a new tint each frame
			// while the boost lasts.
			carMat.color = new Color (Random.Range (1f, 0f), Random.Range (1f, 1f), Random.Range (1f, 1f));
			// Rounds to tenths for the labels: 3.46 becomes 34.6, rounds to 35 and shows 3.5.
			m_BoostTimeLeft_Rounded = Mathf.Round(m_BoostTimeLeft_NotRounded * 10) / 10;

			turbo.text = "" + m_BoostTimeLeft_Rounded;
			turbo1.text = "" + m_BoostTimeLeft_Rounded;

			m_BoostTimeLeft_NotRounded -= Time.deltaTime;

			// The inactive shield marks the first frame of a boost, so music, particles and the
			// multiplier signs are switched on once and not every frame.
			if(!shield.activeSelf)
			{
				carMat = carMatNormal;

				PlayFlailSizeToNormalSound();

				moneyMultiplier.SetActive (true);
				moneyMultiplier2.SetActive (true);

				m_camScript.PlayBoostMusic ();

				speedParticles1.GetComponent<ParticleSystem> ().Play ();
				speedParticles2.GetComponent<ParticleSystem> ().Play ();
				speedParticles3.GetComponent<ParticleSystem> ().Play ();
				
				shield.SetActive (true);
			}
		}
		
		// This checks the raw time, so the boost ends once it has run out and does not start
		// again in the next frame.
		if(m_BoostTimeLeft_NotRounded <= 0f && shield.activeSelf)
		{
			carMat.color = normalColor;
			m_ScoreMultiplier = false;
			// Resets the size built up by PowerUpBig back to 0.8 on every axis.
			transform.localScale = new Vector3(.8f, .8f, .8f);
			
			moneyMultiplier.SetActive (false);
			moneyMultiplier2.SetActive (false);
			
			m_camScript.PlayNormalMusic ();
			
			m_camShake.ShakeBig ();
			// The end of a boost sets the field of view to 13, while SetFOVSmall sets it to 11.
			m_cam.fieldOfView = 13;
			
			shield.SetActive (false);
			
			quadClose.SetActive (false);
			
			speedParticles1.GetComponent<ParticleSystem> ().Stop ();
			speedParticles2.GetComponent<ParticleSystem> ().Stop ();
			speedParticles3.GetComponent<ParticleSystem> ().Stop ();
		}
	}

	/// <summary>
	/// Same steps as the BoostShield handler, but every building tag here scatters 25 pieces, plays
	/// the coin sound and starts PauseFX on this component directly.
	/// </summary>
	void OnCollisionEnter(Collision col)
	{
		if(col.gameObject.tag == "Tree")
		{
			// Draws 1 to 12, since the integer maximum is excluded; 1 and 2 each drop a power-up.
			int randomPowerUp = Random.Range (1, 13);
			if(randomPowerUp == 1)
			{
				Instantiate(m_PowerUp_GrowFlail, col.transform.position, Quaternion.identity);
			}
			if(randomPowerUp == 2)
			{
				Instantiate(m_PowerUp_Boost, col.transform.position, Quaternion.identity);
			}
			
			PlayCollideSound ();
			
			// The collider is disabled at once so the flail cannot hit the same object again; the
			// object is only hidden, not destroyed.
			col.collider.enabled = false;
			m_colPos = col.transform;
			m_colObj = col.gameObject;
			
			m_colObj.GetComponent <Renderer> ().enabled = false;
			
			PlayTreeExplosionSound ();
			
			for(int i = 0; i < 10; i++)
			{
				int randIndex = Random.Range (0, treePieces.Length);
				Instantiate(treePieces[randIndex], m_colPos.position, Quaternion.identity);
			}
			
			m_camShake.ShakeBig();
		}
		
		if (col.gameObject.tag == "Building1")
		{
			PlayCollideSound ();
			
			col.collider.enabled = false;
			m_colPos = col.transform;
			m_colObj = col.gameObject;
			
			m_colObj.GetComponent <Renderer> ().enabled = false;
			
			PlayBuildingExplosionSound ();
			
			m_sounds.PlayCoinSound();
			GameObject part = Instantiate (m_dollarParticle, m_colPos.position, Quaternion.identity);
			part.GetComponent<ParticleSystem>().Emit(25);
			
			m_scores.AddScore("Building");
			m_scores.AddTime(1f);
			
			for(int i = 0; i < 25; i++)
			{
				int randIndex = Random.Range (0, buildingPieces.Length);
				Instantiate(buildingPieces[randIndex], m_colPos.position, Quaternion.identity);
			}
			
			StartCoroutine(PauseFX(.075f));
			
			m_camShake.ShakeBig();
		}
		
		if (col.gameObject.tag == "Building2")
		{
			PlayCollideSound ();
			
			col.collider.enabled = false;
			m_colPos = col.transform;
			m_colObj = col.gameObject;
			
			m_colObj.GetComponent <Renderer> ().enabled = false;
			
			PlayBuildingExplosionSound ();
			
			m_sounds.PlayCoinSound();
			GameObject part = Instantiate (m_dollarParticle, m_colPos.position, Quaternion.identity);
			part.GetComponent<ParticleSystem>().Emit(25);
			
			m_scores.AddScore("Building");
			m_scores.AddTime(1f);
			
			for(int i = 0; i < 25; i++)
			{
				int randIndex = Random.Range (0, building2Pieces.Length);
				Instantiate(building2Pieces[randIndex], m_colPos.position, Quaternion.identity);
			}
			
			StartCoroutine(PauseFX(.075f));
			
			m_camShake.ShakeBig();
		}
		
		if (col.gameObject.tag == "Building3")
		{
			PlayCollideSound ();
			
			col.collider.enabled = false;
			m_colPos = col.transform;
			m_colObj = col.gameObject;
			
			m_colObj.GetComponent <Renderer> ().enabled = false;
			
			PlayBuildingExplosionSound ();
			
			m_sounds.PlayCoinSound();
			GameObject part = Instantiate (m_dollarParticle, m_colPos.position, Quaternion.identity);
			part.GetComponent<ParticleSystem>().Emit(25);
			
			m_scores.AddScore("Building");
			m_scores.AddTime(1f);
			
			for(int i = 0; i < 25; i++)
			{
				int randIndex = Random.Range (0, building3Pieces.Length);
				Instantiate(building3Pieces[randIndex], m_colPos.position, Quaternion.identity);
			}
			
			StartCoroutine(PauseFX(.075f));
			
			m_camShake.ShakeBig();
		}
		
		if (col.gameObject.tag == "Building4")
		{
			PlayCollideSound ();
			
			col.collider.enabled = false;
			m_colPos = col.transform;
			m_colObj = col.gameObject;
			
			m_colObj.GetComponent <Renderer> ().enabled = false;
			
			PlayBuildingExplosionSound ();
			
			m_sounds.PlayCoinSound();
			GameObject part = Instantiate (m_dollarParticle, m_colPos.position, Quaternion.identity);
			part.GetComponent<ParticleSystem>().Emit(25);
			
			m_scores.AddScore("Building");
			m_scores.AddTime(1f);
			
			for(int i = 0; i < 25; i++)
			{
				int randIndex = Random.Range (0, building4Pieces.Length);
				Instantiate(building4Pieces[randIndex], m_colPos.position, Quaternion.identity);
			}
			
			StartCoroutine(PauseFX(.075f));
			
			m_camShake.ShakeBig();
		}
	}

	/// <summary>
	/// Lets other components start the pause; the coroutine is started on and runs on this
	/// component.
	/// </summary>
	public void StartPauseFX(float pauseTime)
	{
		StartCoroutine(PauseFX (pauseTime));
	}

	void OnDestroy()
	{
		// A level loaded during a pause ends PauseFX before it restores the time scale.
		Time.timeScale = 1;
	}

	/// <summary>
	/// Freezes game time for pauseTime real seconds: with timeScale 0 scaled time stops, so the end
	/// is measured with realtimeSinceStartup and checked once per frame. At 60 fps a 0.075 s pause
	/// lasts about five frames.
	/// </summary>
	public IEnumerator PauseFX(float pauseTime)
	{
		// A request while a pause runs only waits one frame and ends, so pauses do not stack or
		// extend.
		if(pauseFXisON == false)
		{
			pauseFXisON = true;
			Time.timeScale = 0;
			float pauseEndTime = Time.realtimeSinceStartup + pauseTime;
			
			while (Time.realtimeSinceStartup < pauseEndTime)
			{
				yield return 0;
			}
			Time.timeScale = 1;
			pauseFXisON = false;
		}
		else{
			yield return 0;
		}
	}

	public void SetFOVSmall()
	{
		m_cam.fieldOfView = 11;
	}
	
	public void PlayCollideSound()
	{
		m_AudioSource.clip = m_HitSound;
		m_AudioSource.Play();
	}

	private void PlayTreeExplosionSound()
	{
		m_AudioSource.clip = m_ExplosionSound;
		m_AudioSource.Play();
	}

	private void PlayBuildingExplosionSound()
	{
		m_AudioSource.clip = m_BuildingExplosionSound;
		m_AudioSource.Play();
	}
	
	private void PlayFlailSizeToNormalSound()
	{
		m_AudioSource.clip = decreaseSize;
		m_AudioSource.Play();
	}

	/// <summary>
	/// Making the rigidbody kinematic takes it out of force and gravity simulation;
	/// SetKinematicFalse hands it back.
	/// </summary>
	public void Stop ()
	{
		m_rg.isKinematic = true;
	}

	public void SetKinematicFalse ()
	{
		m_rg.isKinematic = false;
	}

	public void PowerUpBig()
	{
		// Unity's Vector3 comparison has a small tolerance, so growth stops at 2.5; from the 0.8
		// set at boost end, 34 calls of 0.05 reach it. Each call also lifts the flail 0.5 along
		// its local up axis.
		if (transform.localScale != new Vector3 (2.5f, 2.5f, 2.5f))
		{
			transform.Translate(new Vector3(0f, 0.5f,0f), Space.Self);
			transform.localScale += new Vector3(0.05f, 0.05f, 0.05f);
		}
	}

}
