/*
 * Drives the player vehicle with a Rigidbody from the arrow keys and reacts to pickups and
 * crashes. Update reads the brake key, freezes the body once the vehicle is destroyed or the
 * round's time is over, handles scene loads and switches to the idle sound. FixedUpdate applies
 * force, turning and the speed cap. Driving stays blocked until the Score component flags the
 * first Up press, and Score also sets timeOver from its countdown. Trigger pickups change the
 * Flail's size and boost timer, and the boost timer in turn selects the force used for
 * acceleration.
 */
using UnityEngine;

public class PlayerMovement : MonoBehaviour
{
    /// <summary>
    /// Set by a blocking collision; Update then freezes the body and offers the money as high score
    /// on every frame it stays true.
    /// </summary>
    public bool m_VehicleDestroyed;

    /// <summary>
    /// Force magnitude used by Accelerate, overwritten each physics step with 0 while braking, 75
    /// normally and 87 while the Flail's boost time is above zero.
    /// </summary>
    public float m_vehicleSpeed = 75.0f;
    /// <summary>
    /// Cap on the Rigidbody's speed, applied at the end of every FixedUpdate.
    /// </summary>
    public float m_vehicleMaxSpeed = 75.0f;
    /// <summary>
    /// Degrees turned per second of step time.
    /// </summary>
    public float m_vehicleTurnSpeed = 135f;

    private Rigidbody m_rg;
    private AudioSource m_audioSource;
    public AudioClip m_engine;
    public AudioClip m_engineIdle;
    public AudioClip m_CarHitSound;
    public ParticleSystem m_dustParticles;

    private CameraShake m_camShake;
    private Flail m_Flail;
    private Score m_score;
    private Sounds m_sounds;

    public GameObject gameOver1;
    public GameObject gameOver2;
    public bool timeOver;

    private bool brakes;

    void Start()
    {
        m_sounds = GameObject.Find("SoundEffects").GetComponent<Sounds>();
        m_camShake = GameObject.Find("Main Camera").GetComponent<CameraShake>();
        m_Flail = GameObject.Find("Flail").GetComponent<Flail>();
        m_score = GameObject.Find("Canvas").GetComponent<Score>();

        m_audioSource = GetComponent<AudioSource>();
        m_rg = GetComponent<Rigidbody>();

        gameOver1.SetActive(false);
        gameOver2.SetActive(false);
        m_dustParticles.Stop();
        m_Flail.Stop();

        m_VehicleDestroyed = false;
    }

    void Update()
    {
        // Read here in Update and used in FixedUpdate, so physics sees the brake state from the
        // latest frame.
        brakes = Input.GetKey(KeyCode.DownArrow);

        if (m_VehicleDestroyed)
        {
            m_Flail.Stop();
            // A kinematic body no longer responds to forces or collision pushes, so the car stays
            // where it stopped.
            m_rg.isKinematic = true;
            m_score.StoreHighscore(m_score.money);
        }
        if (timeOver)
        {
            m_Flail.Stop();
            m_rg.isKinematic = true;
        }

        if (Input.GetKeyDown(KeyCode.R))
        {
            Application.LoadLevel("scene01");
        }
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.LoadLevel("title");
        }

        // The idle clip takes over only when no arrow key is held; dust stops only when the idle
        // clip is actually started.
        if (!m_VehicleDestroyed && !Input.GetKey(KeyCode.UpArrow) && !Input.GetKey(KeyCode.DownArrow) &&
            !Input.GetKey(KeyCode.LeftArrow) && !Input.GetKey(KeyCode.RightArrow))
        {
            m_audioSource.clip = m_engineIdle;
            if (!m_audioSource.isPlaying)
            {
                m_dustParticles.Stop();
                m_audioSource.Play();
            }
        }
    }

    void PlayEngineSound()
    {
        m_audioSource.clip = m_engine;
        if (!m_audioSource.isPlaying)
        {
            m_audioSource.Play();
            m_dustParticles.Play();
        }
    }

    void FixedUpdate()
    {
        float turnDirection = Input.GetAxis("Horizontal");

        // UpArrowIsPressed comes from Score, so nothing moves before the player's first Up press.
        if (!m_VehicleDestroyed && !timeOver && m_score.UpArrowIsPressed)
        {
            if (Input.GetKey(KeyCode.UpArrow) && !brakes)
            {
                Accelerate();
                PlayEngineSound();
            }
            if (Input.GetKey(KeyCode.DownArrow))
            {
                Brake();
                PlayEngineSound();
            }

            // The small dead zone keeps axis values near zero from turning the car.
            if (turnDirection < -0.05f)
            {
                TurnLeft();
            }
            if (turnDirection > 0.05f)
            {
                TurnRight();
            }
            if (brakes)
            {
                m_vehicleSpeed = 0;
            }
            if (!brakes)
            {
                // Example: with 2.3 s of boost left the force becomes 87; once it reaches 0 it
                // drops back to 75.
                if (m_Flail.m_BoostTimeLeft_NotRounded <= 0)
                {
                    m_vehicleSpeed = 75;
                }
                if (m_Flail.m_BoostTimeLeft_NotRounded > 0)
                {
                    m_vehicleSpeed = 87;
                }
            }
        }

        // Example: a velocity of magnitude 100 is rescaled to length 75 in the same direction.
        if (m_rg.velocity.magnitude > m_vehicleMaxSpeed)
        {
            m_rg.velocity = m_rg.velocity.normalized * m_vehicleMaxSpeed;
        }
    }

    void Accelerate()
    {
        Vector3 dir = transform.forward;
        dir.Normalize();
        m_rg.AddForce((dir * m_vehicleSpeed), ForceMode.Force);
    }

    void Brake()
    {
        m_vehicleSpeed = 0;
    }

    void TurnLeft()
    {
        // Inside FixedUpdate, Time.deltaTime is the fixed step, so with a 0.02 s step each call
        // turns 2.7 degrees.
        transform.Rotate(-Vector3.up * Time.deltaTime * m_vehicleTurnSpeed, Space.World);
    }

    void TurnRight()
    {
        transform.Rotate(Vector3.up * Time.deltaTime * m_vehicleTurnSpeed, Space.World);
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.tag == "PowerUp_GrowFlail")
        {
            Destroy(col.gameObject);
            m_sounds.PlayPowerUp_GrowFlail();
            m_camShake.ShakeSmall();
            m_Flail.PowerUpBig();
        }
        if (col.gameObject.tag == "PowerUp_Boost")
        {
            Destroy(col.gameObject);
            m_sounds.PlayPowerUp_Speed();
            m_Flail.SetFOVSmall();
            m_Flail.quadClose.SetActive(true);
            // The big shake plays only when no boost was running, so a pickup during a boost does
            // not shake again.
            if (m_Flail.m_BoostTimeLeft_NotRounded <= 0)
            {
                m_camShake.ShakeBig();
            }

            // Boost time adds up: two pickups in a row leave 10 seconds.
            m_Flail.m_BoostTimeLeft_NotRounded += 5;
        }
    }

    void OnCollisionEnter(Collision col)
    {
        // Any of these six tags ends the run; other collisions do nothing here.
        if (col.gameObject.tag == "Obstacle" || col.gameObject.tag == "Building1" || col.gameObject.tag == "Building2" || 
            col.gameObject.tag == "Building3" || col.gameObject.tag == "Building4" || col.gameObject.tag == "Tree")
        {
            Debug.Log("Boom! Car is destroyed!");
            m_VehicleDestroyed = true;
            m_score.vehicleIsDestroyed = true;
            m_Flail.PlayCollideSound();
            // Stopping the engine first lets PlayCarHitSound take over the same source.
            m_audioSource.Stop();
            m_audioSource.volume = 0.9f;
            m_camShake.ShakeBig();
            // With the collider off, later contacts and pickups no longer reach these handlers.
            GetComponent<Collider>().enabled = false;
            
            PlayCarHitSound();
            m_Flail.Stop();
            gameOver1.SetActive(true);
            gameOver2.SetActive(true);
            m_dustParticles.Stop();
        }
        
    }

    void PlayCarHitSound()
    {
        m_audioSource.clip = m_CarHitSound;
        // Looping is turned off so the crash sound plays once, and the source keeps that setting
        // afterward.
        m_audioSource.loop = false;
        m_audioSource.Play();
    }
}
