using UnityEngine;

// A pooled enemy shot: flies straight until it hits the ship, leaves the camera's view or outlives
// LifeSpan, then goes back to its pool (inactive).
public class EnemyFire : MonoBehaviour, IEnemyPlasmaBolt
{
    public float Speed = 400f;
    public float LifeSpan = 3f;

    private Vector3 _position;
    private Vector3 _velocity;
    private float _endTime;
    private bool _hit;

    public int SentinelHitAmount => 1;

    public void Fire(Vector3 direction)
    {
        direction.z = 0f;
        _velocity = direction.normalized * Speed;
        // Tracked in world space, so the shot ignores its pool owner's movement.
        _position = transform.position;
        _endTime = Time.time + LifeSpan;
        _hit = false;
    }

    // facesLeft: the shot's art points along its negative x axis, as the cannons' does.
    public void FireForward(bool facesLeft)
    {
        Fire(facesLeft ? -transform.right : transform.right);
    }

    void Update()
    {
        _position += _velocity * Time.deltaTime;
        transform.position = _position;
        if (_hit || Time.time > _endTime || !IsNearView())
        {
            gameObject.SetActive(false);
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        // Deactivated in Update, after the ship's side of the contact has had its message.
        if (other.GetComponentInParent<SentinelRender>() != null)
        {
            _hit = true;
        }
    }

    // Within the camera's view grown by half its size on every side.
    private bool IsNearView()
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return true;
        }
        Bounds view = cam.OrthographicBounds();
        Vector3 offset = _position - view.center;
        return Mathf.Abs(offset.x) < view.extents.x * 1.5f && Mathf.Abs(offset.y) < view.extents.y * 1.5f;
    }
}
