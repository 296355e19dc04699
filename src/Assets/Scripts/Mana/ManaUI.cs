/*
 * FilledManaCost records which mana filled a cost slot, plus the slot index and bar type, from a
 * ManaSlotUIInfo. OldManaCostSlotUI controls one cost-slot GameObject: its own Image shows the
 * cost sprite and its first child's Image shows the filled sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class FilledManaCost
{
    public ManaColorSO Mana { get; private set; }
    public ManaBarType ManaBarIndex { get; private set; }
    public int ManaSlotIndex { get; private set; }

    public FilledManaCost(ManaSlotUIInfo info)
    {
        Mana = info.Mana;
        ManaSlotIndex = info.SlotID;
        ManaBarIndex = info.SlotType;
    }
}

public class OldManaCostSlotUI
{
    GameObject _costSlot;
    Image _costColor;
    Image _filledColor;

    public OldManaCostSlotUI(GameObject costSlot)
    {
        _costSlot = costSlot;
        _costColor = _costSlot.GetComponent<Image>();

        // The first child must carry an Image. It starts disabled so that a slot shows no fill
        // until ChangeFilledColor is given a sprite.
        _filledColor = _costSlot.transform.GetChild(0).GetComponent<Image>();
        _filledColor.enabled = false;

        _costSlot.SetActive(false);
    }

    public void ChangeCostColor(Sprite sprite)
    {
        _costColor.sprite = sprite;
        // A null sprite hides the whole slot, and any sprite shows it.
        _costSlot.SetActive(sprite != null);
    }

    public void ChangeFilledColor(Sprite sprite)
    {
        _filledColor.sprite = sprite;
        _filledColor.enabled = sprite != null;
    }
}
