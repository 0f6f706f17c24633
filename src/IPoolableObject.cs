/// <summary>
/// Pooled object contract with Reset and InitPool methods for pool setup and reuse.
/// </summary>
public interface IPoolableObject
{
    void Reset();
    void InitPool();
}
