/*
 * Breaks scenery that this object's collider runs into: each tagged hit hides the struck object,
 * plays sounds on this object's AudioSource, scatters random debris prefabs at its position and
 * shakes the camera. Building hits also emit dollar particles, add score and one second of time
 * through Score, and ask the Flail for a short hit pause, so the freeze state stays with Flail.
 * Start must run first, since it finds the Flail, Canvas, Main Camera and SoundEffects objects by
 * name and the collision code relies on them.
 */
using UnityEngine;

//Script aplicat pe Flail si pe Shield, deoarece e 95% acelasi

public class BoostShield : MonoBehaviour {

	private CameraPlayer camScript;
	private Score scoreScript;
	private Sounds m_sounds;
	private Score m_score;
	private CameraShake m_camShake;
	private Flail m_Flail;

	private AudioSource m_AudioSource;

	public AudioClip m_CollisionSound;
	public AudioClip m_ExplosionSound;
	public AudioClip m_CarHitSound;
	public AudioClip m_BuildingExplosionSound;

	public GameObject[] treePieces;
	public GameObject[] buildingPieces;
	public GameObject[] building2Pieces;
	public GameObject[] building3Pieces;
	public GameObject[] building4Pieces;

	public GameObject m_PowerUp_GrowFlail;
	public GameObject m_PowerUp_Boost;

	public GameObject dollarParticle;

	private Transform m_colPos;
	private GameObject m_colObj;

	void Start()
	{
		// GameObject.Find returns null when no object has that name, so a missing object makes
		// GetComponent throw here and leaves the later references unset.
		m_Flail = GameObject.Find ("Flail").GetComponent <Flail> ();
		m_score = GameObject.Find ("Canvas").GetComponent <Score> ();
		m_camShake = GameObject.Find ("Main Camera").GetComponent <CameraShake> ();
		m_sounds = GameObject.Find ("SoundEffects").GetComponent <Sounds> ();
		m_AudioSource = GetComponent <AudioSource> ();
	}
	
	/// <summary>
	/// The four building tags run the same steps, each with its own piece array, and only Building4
	/// scatters 10 pieces instead of 25. A tag matches at most one branch.
	/// </summary>
	void OnCollisionEnter(Collision col)
	{
		if (col.gameObject.tag == "Tree")
		{
			// Integer Random.Range excludes its maximum, so this draws 1 to 12: 1 spawns the grow
			// power-up, 2 the boost power-up, and the other ten values spawn nothing, a 2 in 12
			// chance of a drop.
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
			
			// Turning the collider off stops further contacts with the object, and the renderer is
			// hidden instead of destroying it, so the object stays in the scene.
			col.collider.enabled = false;
			m_colPos = col.transform;
			m_colObj = col.gameObject;
			
			m_colObj.GetComponent <Renderer> ().enabled = false;
			
			PlayTreeExplosionSound ();
			
			for(int i = 0; i < 10; i++)
			{
				// The piece arrays must not be empty: with length 0 the range returns 0 and the
				// index throws.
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
			
			// Emit(25) sends out a burst of 25 particles right away.
			GameObject part = Instantiate (dollarParticle, m_colPos.position, Quaternion.identity);
			part.GetComponent<ParticleSystem>().Emit(25);
			
			m_score.AddScore("Building");
			m_score.AddTime(1f);
			
			for(int i = 0; i < 25; i++)
			{
				int randIndex = Random.Range (0, buildingPieces.Length);
				Instantiate(buildingPieces[randIndex], m_colPos.position, Quaternion.identity);
			}
			
			// The 0.075 second pause runs as a coroutine on the Flail, whose flag makes a request
			// during a running pause do nothing.
			m_Flail.StartPauseFX(.075f);
			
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
			
			GameObject part = Instantiate (dollarParticle, m_colPos.position, Quaternion.identity);
			part.GetComponent<ParticleSystem>().Emit(25);
			
			m_score.AddScore("Building");
			m_score.AddTime(1f);
			
			for(int i = 0; i < 25; i++)
			{
				int randIndex = Random.Range (0, building2Pieces.Length);
				Instantiate(building2Pieces[randIndex], m_colPos.position, Quaternion.identity);
			}
			
			m_Flail.StartPauseFX(.075f);
			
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
			
			GameObject part = Instantiate (dollarParticle, m_colPos.position, Quaternion.identity);
			part.GetComponent<ParticleSystem>().Emit(25);
			
			m_score.AddScore("Building");
			m_score.AddTime(1f);
			
			for(int i = 0; i < 25; i++)
			{
				int randIndex = Random.Range (0, building3Pieces.Length);
				Instantiate(building3Pieces[randIndex], m_colPos.position, Quaternion.identity);
			}
			
			m_Flail.StartPauseFX(.075f);
			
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
			
			GameObject part = Instantiate (dollarParticle, m_colPos.position, Quaternion.identity);
			part.GetComponent<ParticleSystem>().Emit(25);
			
			m_score.AddScore("Building");
			m_score.AddTime(1f);
			
			for(int i = 0; i < 10; i++)
			{
				int randIndex = Random.Range (0, building4Pieces.Length);
				Instantiate(building4Pieces[randIndex], m_colPos.position, Quaternion.identity);
			}
			
			m_Flail.StartPauseFX(.075f);
			
			m_camShake.ShakeBig();
		}
	}

	/// <summary>
	/// All three sound helpers share one AudioSource and set its clip before Play, so each call
	/// cuts off the previous clip; a hit therefore ends on the explosion clip.
	/// </summary>
	public void PlayCollideSound()
	{
		m_AudioSource.clip = m_CollisionSound;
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
}
