/// <summary>生成器</summary>
public interface IFactory<T>
{
    /// <summary>
    /// Produces one T per call; how it is built depends on each implementation.
    /// </summary>
    T Create();
}
