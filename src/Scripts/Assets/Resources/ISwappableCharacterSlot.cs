/*
 * Drag-and-drop character slot that receives EventSystem begin-drag, drag, end-drag and drop
 * events and exposes its slot id and sprite.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface ISwappableCharacterSlot : IDropHandler, IBeginDragHandler, IEndDragHandler, IDragHandler
{   
    int CharacterSlotID { get; }
    Sprite CharacterSprite { get; }
}
