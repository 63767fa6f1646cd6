using UnityEngine;

public class CameraPlayer : MonoBehaviour {
	
	public Transform m_targetToFollow;
	public float m_smooth = 5; //Daca e mai mare, atunci camera urmareste mai strans

	private Vector3 m_offset;
	
	private AudioSource m_audioSource;
	public AudioClip m_normalMusic;
	public AudioClip m_boostMusic;


	void Start () {
		m_audioSource = GetComponent <AudioSource> ();
		// The offset is captured once, so the starting camera placement sets the follow distance
		// for the whole game.
		m_offset = transform.position - m_targetToFollow.position; //transform = camera si o pune sa-si miste pe x y z cu targetToFollow
	}
	
	void FixedUpdate () {
		Vector3 moveCam = m_targetToFollow.position + m_offset;
		
		// With the usual 0.02 s physics step and m_smooth 5, the camera closes 10% of the
		// remaining gap each step.
		transform.position = Vector3.Lerp(transform.position, moveCam, m_smooth  * Time.deltaTime); //Lerp, muta de la un punct la altu
	}

	public void PlayNormalMusic()
	{
		m_audioSource.clip = m_normalMusic;
		m_audioSource.Play ();
	}

	public void PlayBoostMusic()
	{
		m_audioSource.clip = m_boostMusic;
		m_audioSource.Play ();
	}
}
