/*
 * Callbacks for the pointer entering an unlock icon by list id and icon id, and for leaving it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public interface IUnlockCalls
{
    void OnIconEnter(int listID, int id);
    void OnIconExit();
}
