// A PoolBuilder member: inactive while it waits in the pool.
public interface IPoolableGameObject
{
    bool IsAvailable { get; }
    void ResetForPool();
    void RetrieveFromPool();
}
