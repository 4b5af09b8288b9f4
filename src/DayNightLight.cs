/*
 * When the player's DayNightCycle setting is on, swings a directional light's intensity along a
 * sine wave between IntensityMin and IntensityMax. Start decides once whether cycling is allowed,
 * and Update applies it every frame.
 */
using UnityEngine;

public class DayNightLight : MonoBehaviour

{
	private Light m_Light;
	private bool m_AllowCycle;

	public float IntensityMin = 0.25f;
	public float IntensityMax = 1.25f;
	public float frequency = 0.01f;
	public float phase;

	void Start()
	{
		if (PlayerSettingManager.Instance.Player(HSGlobals.GameGlobals.PlayerNumber).DayNightCycle)
		{
			m_Light = GetComponent<Light>();

			if (m_Light != null && m_Light.type == LightType.Directional)
			{
				m_AllowCycle = true;
			}
		}
	}

	void Update()
	{
		if (m_AllowCycle)
		{
			float cycle = (Time.time + phase) * frequency;
			// Keeps only the fractional part, so cycle lies in [0,1); with frequency 0.01 one full
			// day lasts 100 seconds, and at cycle 0.25 the intensity peaks at 1.25.
			cycle = cycle - Mathf.Floor(cycle);
			// The sine swings the intensity between IntensityMin and IntensityMax.
			m_Light.intensity = IntensityMin + (IntensityMax - IntensityMin) * (Mathf.Sin(2 * Mathf.PI * cycle) + 1) / 2;
		}
	}
}
