using UnityEngine;

public class CameraShake : MonoBehaviour {

	private Vector3 m_originalPos;
	private Quaternion m_originalRot;
	public float m_shake_decay;
	public float m_shake_power;

	void Update()
	{
		// Power drops by the decay every frame until it is no longer positive. For example,
		// ShakeBig at 0.0225 lasts about 23 frames.
		if (m_shake_power > 0f) {
			// The offset is at most m_shake_power in any direction.
			transform.position = m_originalPos + Random.insideUnitSphere * m_shake_power; //Muta pe orice directie
			transform.rotation = new Quaternion(
				m_originalRot.x + Random.Range (-m_shake_power, m_shake_power) * .2f, //Roteste unde la el in cap
				m_originalRot.y + Random.Range (-m_shake_power, m_shake_power) * .2f, //Roteste unde la el in cap
				m_originalRot.z + Random.Range (-m_shake_power, m_shake_power) * .2f, //Roteste unde la el in cap
				m_originalRot.w + Random.Range (-m_shake_power, m_shake_power) * .2f  //Roteste unde la el in cap
				);

			m_shake_power -= m_shake_decay; //Reseteaza shake treptat
			if (m_shake_power <= 0f) transform.rotation = m_originalRot;
		}
	}

	public void Shake()
	{
		// The rotation is taken only when no shake is running, so a new shake during a running
		// one keeps the pose that the end of the shake restores.
		m_originalPos = transform.position;
		if (m_shake_power <= 0f) m_originalRot = transform.rotation;
		m_shake_power = 0.015f;
		m_shake_decay = 0.001f;
	}

	public void ShakeSmall()
	{
		m_originalPos = transform.position;
		if (m_shake_power <= 0f) m_originalRot = transform.rotation;
		m_shake_power = 0.0025f;
		m_shake_decay = 0.001f;
	}

	public void ShakeBig()
	{
		m_originalPos = transform.position;
		if (m_shake_power <= 0f) m_originalRot = transform.rotation;
		m_shake_power = 0.0225f;
		m_shake_decay = 0.001f;
	}

	public void ShakeBiggest()
	{
		m_originalPos = transform.position;
		if (m_shake_power <= 0f) m_originalRot = transform.rotation;
		m_shake_power = 0.045f;
		m_shake_decay = 0.001f;
	}


}
