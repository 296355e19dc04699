/*
 * Generic receiver whose OnEventRaised gets the raised item of type T.
 */
using UnityEngine;

public interface IGameEventListener<T>
{
    void OnEventRaised(T item);
}
