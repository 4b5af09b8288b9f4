using UnityEngine;

// ArcStreamer is a powerdroid pickup that gives the player a spaceblazter like weapon
// on the front of the sentinel. This is a self encapsulated hit object similar to a bullet
public class ArcStreamerLazer : MonoBehaviour, IPoolableGameObject {
    public float LifeSpan = 1.0f;      // destroy ourselves after this time

    public Texture2D LazerSprite;

    Animator _animator;
    SpriteRenderer _renderer;
    float _timeToDie = 0.0f;

    /// <summary>
    /// Inactive means it sits in the pool. ResetForPool deactivates it and RetrieveFromPool
    /// activates it.
    /// </summary>
    public bool IsAvailable { get { return !gameObject.activeSelf; } }

    public void ResetForPool() {
        if( _renderer == null || LazerSprite == null)
        {
            Debug.Log("ArcStreamerLazer has no renderer or LazerSprite set");
            return;
        }

        // Zero disarms the lifespan check in Update until Fire is called again.
        _timeToDie = 0.0f;
        // clean up posibility of leftover sprite in pic box
        Sprite newSprite = SpriteHelper.CreateSpriteFromTexture(LazerSprite);
        _renderer.sprite = newSprite;
        _renderer.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        gameObject.SetActive(false);
    }

    public void RetrieveFromPool() {
        gameObject.SetActive(true);        
    }

    public void Fire() {
        // A retrieved lazer does not expire until Fire arms this timer.
        _timeToDie = Time.time + LifeSpan;
    }

    // MARK: Actions

    void Awake() {
        _animator = gameObject.GetComponent<Animator>();
        _renderer = gameObject.GetComponent<SpriteRenderer>();
    }

    void Update() {
        // destroy ourselves after lifespan
        if (_timeToDie != 0.0f && Time.time > _timeToDie) {
            DestroyLazer();
        }
    }

    void OnTriggerEnter2D(Collider2D col) {
        // An object carrying both components is handled only as an Alienoid.
        Alienoid alienObject = col.gameObject.GetComponent<Alienoid>();
        if (alienObject != null) {
            ProcessAlienoidObject(alienObject);
        } else {
            Armour armourObject = col.gameObject.GetComponent<Armour>();
            if (armourObject != null) {
                ProcessArmourObject(armourObject, true);
            }
        }
    }

    void ProcessArmourObject(Armour armourObject, bool alwaysDestroyLazerNow = false) {
        // Each contact deals 1 damage, and the lazer detonates either way.
        armourObject.TakeDamage(1);

        if (armourObject.destroyed || alwaysDestroyLazerNow) {
            DestroyLazer();
        } else {
            DestroyLazer();
        }
    }

    void ProcessAlienoidObject(Alienoid alienoid) {
        alienoid.Hit();
        DestroyLazer();
    }

    void DestroyLazer() {
        // This only starts the detonation animation. The object stays active until ResetForPool
        // runs.
        _animator.SetTrigger("Detonate");
    }

    void DetroyAnimComplete() {
        // Returns the lazer to the pool once the detonation animation is done.
        ResetForPool();
    }
}
