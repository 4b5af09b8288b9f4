using UnityEngine;

/// <summary>
/// The boost flame behind the ship, shown while boosting.
/// </summary>
public class EngineBoostFX : MonoBehaviour
{
    private SpriteRenderer _renderer;

    public bool boosting
    {
        set
        {
            if (_renderer != null)
            {
                _renderer.enabled = value;
            }
        }
    }

    void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();
        boosting = false;
    }

    // The flame flickers in length while it burns.
    void Update()
    {
        if (_renderer != null && _renderer.enabled)
        {
            transform.localScale = new Vector3(Random.Range(0.8f, 1.2f), 1f, 1f);
        }
    }
}
