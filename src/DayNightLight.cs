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
		// The cycle runs only when the player setting is on and the light is directional.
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
			cycle = cycle - Mathf.Floor(cycle);
			// The sine swings from IntensityMin - IntensityMax to IntensityMin + IntensityMax;
			// with defaults, -1.0 to 1.5.
			m_Light.intensity = IntensityMax * Mathf.Sin(2 * Mathf.PI * cycle) + IntensityMin;
		}
	}
}
