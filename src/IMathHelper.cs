/// <summary>
/// Arithmetic on T for generic lerping (IntHelper for int).
/// </summary>
public interface IMathHelper<T>
{
    T Add(T a, T b);

    T Subtract(T a, T b);

    T Lerp(T start, T end, float t);

    /// <summary>
    /// Lerp by a delta instead of an end point.
    /// </summary>
    T LerpBy(T start, T delta, float t);

    void Add(T a, T b, out T value);

    void Subtract(T a, T b, out T value);

    void Lerp(T start, T end, float t, out T value);

    void LerpBy(T start, T delta, float t, out T value);

    void AddByMultiply(ref T a, T b, float factor);
}
