/*
 * Callbacks for the pointer entering a glossary icon by integer id, and for leaving it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public interface IGlossaryCalls
{
    void OnIconEnter(int id);
    void OnIconExit();
}
