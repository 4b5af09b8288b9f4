using UnityEngine;

// A health bar under an enemy, shown from its first Display. It is an object of its own, so it
// neither turns nor scales with the enemy, which moves it each LateUpdate.
public class EnemyGauge : MonoBehaviour
{
    private const float Width = 24f;
    private const float Height = 2f;

    public Sprite GaugeSprite;

    private SpriteRenderer _bar;
    private float _drop;

    public void UpdatePosition(Vector3 worldPos)
    {
        if (_bar != null)
        {
            _bar.transform.position = worldPos + Vector3.down * _drop;
        }
    }

    // The bar shrinks and turns from green to red as the damage grows; it sits below the bounds.
    public void Display(Bounds bounds, float damagePercent)
    {
        if (_bar == null)
        {
            _bar = new GameObject("EnemyGauge").AddComponent<SpriteRenderer>();
            _bar.sprite = GaugeSprite;
        }
        float left = Mathf.Clamp01(1f - damagePercent / 100f);
        _drop = bounds.extents.y + Height * 2f;
        _bar.transform.localScale = new Vector3(Width * left, Height, 1f);
        _bar.color = Color.Lerp(ColourHelper.RedColour, ColourHelper.GreenColour, left);
    }

    public void Destroy()
    {
        if (_bar != null)
        {
            Destroy(_bar.gameObject);
        }
    }

    void OnDestroy()
    {
        Destroy();
    }
}
