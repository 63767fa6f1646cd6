/*
 * Plays pickup and money sounds on one shared AudioSource, so each call replaces the clip that was
 * playing. PlayPowerUpEnd reuses the boost clip.
 */
using UnityEngine;

public class Sounds : MonoBehaviour
{
    private AudioSource m_audioSource;

    public AudioClip m_PowerUp_Boost;
    public AudioClip m_PowerUp_GrowFlail;
    public AudioClip m_Building_MoneySound;

    void Start()
    {
        m_audioSource = GetComponent<AudioSource>();
    }

    public void PlayPowerUp_Speed()
    {
        m_audioSource.clip = m_PowerUp_Boost;
        m_audioSource.Play();
    }

    public void PlayPowerUp_GrowFlail()
    {
        m_audioSource.clip = m_PowerUp_GrowFlail;
        m_audioSource.Play();
    }

    public void PlayPowerUpEnd()
    {
        m_audioSource.clip = m_PowerUp_Boost;
        m_audioSource.Play();
    }

    public void PlayCoinSound()
    {
        m_audioSource.clip = m_Building_MoneySound;
        m_audioSource.Play();
    }
}
