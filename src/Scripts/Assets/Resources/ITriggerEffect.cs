/// <summary>
/// Attach and detach callbacks, each receiving a caller of type T.
/// </summary>
public interface ITriggerEffect<T>
{
    void OnTriggerAttached(T caller);
    void OnTriggerDettached(T caller);
}
