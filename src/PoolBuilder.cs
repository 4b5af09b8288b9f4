using System.Collections.Generic;
using UnityEngine;

// Keeps _poolSize inactive copies of _poolabeGameObject under its own object; an inactive member is free.
public class PoolBuilder : MonoBehaviour
{
    public GameObject _poolabeGameObject;
    public int _poolSize;

    private List<GameObject> _pool;

    public bool IsAnyAvailable
    {
        get { return FindAvailable() != null; }
    }

    // Activates a free member and lets its IPoolableGameObject components reset; null when all are out.
    public GameObject GetObjectFromPool()
    {
        GameObject member = FindAvailable();
        if (member == null)
        {
            return null;
        }
        member.SetActive(true);
        foreach (IPoolableGameObject poolable in member.GetComponents<IPoolableGameObject>())
        {
            poolable.RetrieveFromPool();
        }
        return member;
    }

    void Awake()
    {
        Fill();
    }

    private GameObject FindAvailable()
    {
        Fill();
        return _pool.Find(member => member != null && !member.activeSelf);
    }

    // Also tops up a pool whose fields were set after Awake.
    private void Fill()
    {
        _pool = _pool ?? new List<GameObject>();
        while (_pool.Count < _poolSize && _poolabeGameObject != null)
        {
            GameObject member = Instantiate(_poolabeGameObject, transform);
            member.SetActive(false);
            _pool.Add(member);
        }
    }
}
