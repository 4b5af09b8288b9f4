/*
 * Sets a scene light's intensity: the day level at Start, a DOTween fade to the night level when
 * lighting effects are allowed, and a short white-out flash. Each method returns early if the
 * GameObject has no Light.
 */
using UnityEngine;
using DG.Tweening;

public class SceneLight : MonoBehaviour 
{
	private Light m_Light;

	public float DayIntensity = 1.2f;
	public float NightIntensity = 0.1f;
	public float WhiteOutIntensity = 5f;

	void Awake()
	{
		m_Light = GetComponent<Light>();
	}

	void Start () 
	{
		SetDayLight();
	}

	public void SetDayLight()
	{
		if (m_Light == null)
			return;
		
		m_Light.intensity = DayIntensity;
	}

	public void SetNightLight(float fadeDuration)
	{
		if (!RetroImageEffects.lightingAllowed)
			return;
		
		if (m_Light == null)
			return;

		m_Light.DOIntensity(NightIntensity, fadeDuration);
	}

	public void AnimateWhiteOut()
	{
		if (m_Light == null)
			return;
	
		// Captured before the sequence so the flash returns to the current level, e.g. night 0.1
		// rises to 5 in 0.1s, holds 0.5s, then falls back to 0.1 over 1s.
		float originalIntensity = m_Light.intensity;
		var sequence = DOTween.Sequence();

		sequence.Append(m_Light.DOIntensity(WhiteOutIntensity, 0.1f));
		sequence.AppendInterval(0.5f);
		sequence.Append(m_Light.DOIntensity(originalIntensity, 1f));
	}
}
