/*
 * Runs the round's start, countdown, money and HUD text. The first Up press unlocks the Flail,
 * starts the music and start sound, and arms the countdown; PlayerMovement also waits on that
 * press through UpArrowIsPressed. Each frame the raw time is lowered while the vehicle survives, a
 * rounded copy is shown, the warning sound and red text run below 10 seconds, and at zero
 * PlayerMovement gets timeOver and the high score is stored. AddScore and AddTime raise money and
 * time, and the best money is kept in PlayerPrefs under "highscore".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour
{
    /// <summary>
    /// Shown as the score and offered as the high score on a crash or time-out.
    /// </summary>
    public int money;

    private Vector3 startTextTargetScale;
    /// <summary>
    /// Set once on the first Up press; it gates the countdown, HUD updates and warning sound.
    /// </summary>
    public bool startTimeLimit;
    /// <summary>
    /// Set by PlayerMovement on a crash; it stops the HUD text from updating.
    /// </summary>
    public bool vehicleIsDestroyed;
    public bool UpArrowIsPressed;

    private AudioSource m_AudioSource;
    public AudioClip m_StartSound;
    public AudioClip m_timeRunningOut;

    private PlayerMovement m_playerScript;
    private CameraPlayer m_mainCam;
    private Flail m_flail;

    public Text scoreText;
    public Text scoreText2;
    public Text timeText;
    public Text timeText1;
    public GameObject startText;
    public GameObject startText1;
    public GameObject timeoverText;
    public GameObject timeoverText1;
    public GameObject startXText1;
    public GameObject startXText2;

    private float speed = 0.25f;

    /// <summary>
    /// Raw seconds left, lowered by frame time.
    /// </summary>
    public float m_timeLimitNotRounded = 60;
    /// <summary>
    /// Copy rounded to one decimal for display, taken before each decrement.
    /// </summary>
    float m_timeLimitRounded = 60;

    public Material fontMaterial;
    public Material fontMaterial1;

    void Awake()
    {
        // Lookups by object name run in Awake so they are ready before the Start methods run.
        m_playerScript = GameObject.Find("Player").GetComponent<PlayerMovement>();
        m_flail = GameObject.Find("Flail").GetComponent<Flail>();
        m_mainCam = GameObject.Find("Main Camera").GetComponent<CameraPlayer>();
        m_AudioSource = GetComponent<AudioSource>();
    }

    void Start()
    {
        timeText1.material.SetColor("_Color", Color.white);
        scoreText.material.SetColor("_Color", Color.white);
        vehicleIsDestroyed = false;
        UpArrowIsPressed = false;
        startTimeLimit = false;
        ResetAlpha();
        startTextTargetScale = new Vector3(1.25f, 1.25f, 1);
        // The HUD shows $0 until the countdown starts its per-frame refresh.
        scoreText.text = "Money: \r\n" + "$" + 0;
        scoreText2.text = "Money: \r\n" + "$" + 0;
        timeText.text = "Time: \r\n";
        timeText1.text = "Time: \r\n";
    }

    public void StoreHighscore(int newHighscore)
    {
        // With the default of 0, any positive score is stored the first time.
        int oldHighscore = PlayerPrefs.GetInt("highscore", 0);
        if (newHighscore > oldHighscore)
        {
            // SetInt does not flush by itself; SaveScore calls PlayerPrefs.Save to write stored
            // values out.
            PlayerPrefs.SetInt("highscore", newHighscore);
        }
    }

    public void SaveScore()
    {
        PlayerPrefs.Save();
    }

	public void AddScore(string type)
	{
	    // Only the "Building" type earns money: 750, or 1500 while the Flail's multiplier is on;
	    // any other string adds nothing.
	    if (!m_flail.m_ScoreMultiplier && type == "Building")
	    {
	        money += 750;
        }

        if (m_flail.m_ScoreMultiplier && type == "Building")
        {
            money += 1500;
        }
	}

    public void AddTime(float time)
    {
        // A negative argument shortens the round.
        m_timeLimitNotRounded += time;
    }

    void Update()
    {
        // The flag stays true for the rest of the scene, so this setup runs on the first press
        // only.
        if (Input.GetKey(KeyCode.UpArrow) && !UpArrowIsPressed)
        {
            UpArrowIsPressed = true;
            m_flail.SetKinematicFalse();
            m_mainCam.PlayNormalMusic();
            PlayStartSound();
        }
        // Runs once, in the frame of the first press, as startTimeLimit is set at its end.
        if (UpArrowIsPressed && !startTimeLimit)
        {
            startXText1.SetActive(false);
            startXText2.SetActive(false);
            startText.SetActive(true);
            startText1.SetActive(true);
            StartCoroutine(FadeTo(0.0f, 0.75f));
            StartCoroutine(WaitAndDisable());
            startTimeLimit = true;
        }

        // Checks the raw value, so the round ends a frame after it falls to zero; the rounded one is
        // set before the decrement and can stay above zero.
        if (m_timeLimitNotRounded <= 0)
        {
            m_playerScript.timeOver = true;
            timeoverText.SetActive(true);
            timeoverText1.SetActive(true);
            // Stops whatever plays on this source, including the looping warning.
            m_AudioSource.Stop();
            // This runs every frame once time is up, but only a higher score changes the stored
            // value.
            StoreHighscore(money);
        }
        // Example: at 9.4 s the text turns red and the warning loops; at exactly 10 neither this
        // branch nor the next one runs.
        if (m_timeLimitNotRounded < 10)
        {
            m_AudioSource.volume = 0.8f;
            if (startTimeLimit && !m_playerScript.m_VehicleDestroyed && !m_playerScript.timeOver)
            {
                PlayTimeRunningOutSound();
            }
            timeText.material.SetColor("_Color", Color.red);
            timeText1.material.SetColor("_Color", Color.red);
        }
        if (m_timeLimitNotRounded > 10)
        {
            // Stops only the warning, so that the start sound plays on the same source.
            if (m_AudioSource.clip == m_timeRunningOut)
            {
                StopPlaying();
            }
            timeText.material.SetColor("_Color", Color.white);
            timeText1.material.SetColor("_Color", Color.white);
        }

        if (startTimeLimit && !m_playerScript.m_VehicleDestroyed && m_timeLimitNotRounded > 0)
        {
            
            // Example: 9.87 becomes Round(98.7) / 10 = 9.9.
            m_timeLimitRounded = Mathf.Round(m_timeLimitNotRounded * 10) / 10;
            m_timeLimitNotRounded -= Time.deltaTime;
        }

        if (startTimeLimit && !vehicleIsDestroyed)
        {

            scoreText.text = "Money: \r\n" + "$" + money;
            scoreText2.text = "Money: \r\n" + "$" + money;
            timeText.text = "Time: \r\n" + m_timeLimitRounded;
            timeText1.text = "Time: \r\n" + m_timeLimitRounded;
            RectTransform rt = startText.gameObject.GetComponent<RectTransform>();
            RectTransform rt1 = startText1.gameObject.GetComponent<RectTransform>();
            // A small Lerp factor moves the scale a fraction of the remaining gap each frame,
            // easing toward 1.25.
            startText.transform.localScale = Vector3.Lerp(rt.localScale, startTextTargetScale, speed * Time.deltaTime);
            startText1.transform.localScale = Vector3.Lerp(rt1.localScale, startTextTargetScale, speed * Time.deltaTime);
        }
    }

    public IEnumerator WaitAndDisable()
    {
        yield return new WaitForSeconds(0.75f);
        startText.SetActive(false);
        startText1.SetActive(false);
    }

    IEnumerator FadeTo(float aValue, float aTime)
    {
        float alpha = fontMaterial.color.a;
        // t runs from 0 to 1 over about aTime seconds, so with 0.75 the fade lasts as long as
        // WaitAndDisable's wait.
        for (float t = 0.0f; t < 1.0f; t += Time.deltaTime / aTime)
        {
            Color newColor = new Color(1, 1, 1, Mathf.Lerp(alpha, aValue, t));
            fontMaterial.color = newColor;
            fontMaterial1.color = newColor;
            yield return null;
        }
    }

    void ResetAlpha()
    {
        // Lerp between 1 and 1 is 1, so both materials return to opaque white, undoing an earlier
        // fade.
        Color newColor = new Color(1, 1, 1, Mathf.Lerp(1, 1, 0.01f));
        fontMaterial.color = newColor;
        fontMaterial1.color = newColor;
    }

    /// <summary>
    /// Sets the same flag Update sets on the first press.
    /// </summary>
    void StartTimeLimit()
    {
        startTimeLimit = true;
    }

    public void PlayStartSound()
    {
        m_AudioSource.clip = m_StartSound;
        m_AudioSource.Play();
    }

    public void PlayTimeRunningOutSound()
    {
        // Starting only on an idle source lets the start sound finish before the warning begins.
        if (!m_AudioSource.isPlaying)
        {
            m_AudioSource.clip = m_timeRunningOut;
            m_AudioSource.loop = true;
            m_AudioSource.Play();
        }
    }

    public void StopPlaying()
    {
        m_AudioSource.Stop();
    }
}
