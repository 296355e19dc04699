/*
 * Displays the overflow mana box as a row of mana sphere images, pooling hidden ones for reuse.
 * Added mana takes a pooled image if one exists, otherwise it builds a new one under
 * storedManaZone; removal hides images oldest first and queues them for reuse. The coroutine
 * wrappers make their change and then wait Utils.miscTimer, so callers that yield on them are
 * paced.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Tools;

public class StoredManaBoxUI : MonoBehaviour, IOverflowUIJumpInfo
{
    [Header("UI Templates")]
    public ManaSphereBuilderSO manaSlotTemplate;

    [Header("ManaBar UI Locations")]
    public Transform storedManaZone;

    [Header("Placeholder Sounds Data")]
    [FMODUnity.EventRef]
    [SerializeField]
    private string _overflowFillEvent = "";
    [FMODUnity.EventRef]
    [SerializeField]
    private string _overflowDamageEvent = "";
    [FMODUnity.EventRef]
    [SerializeField]
    private string _overflowRemoveEvent = "";

    /// <summary>
    /// Visible images in insertion order, with index 0 the oldest.
    /// </summary>
    private List<Image> StoredSlots { get; set; } = new List<Image>();

    /// <summary>
    /// Hidden images available for reuse by AddManaToOverflow.
    /// </summary>
    private Queue<Image> EmptyStoredSlots { get; set; } = new Queue<Image>();
    
    private WaitForSeconds _waitForMiscTimer;

    public Vector3 OverflowBoxPosition
    {
        get
        {
            return storedManaZone.position;
        }
    }

    public IEnumerator SimpleAddToOverflowBox(ManaColorSO mana)
    {
        AddManaToOverflow(mana);
        yield return _waitForMiscTimer;
    }

    public IEnumerator WaitForManaOverflowTime()
    {
        yield return _waitForMiscTimer;
    }

    /// <summary>
    /// Creates an overflow slot if necessary and sets its image.
    /// </summary>
    /// <param name="mana"> The mana color for the image data.</param>
    public void AddManaToOverflow(ManaColorSO mana)
    {
        FMODUnity.RuntimeManager.PlayOneShot(_overflowFillEvent);
        Image newSlot;
        if (EmptyStoredSlots.Count <= 0)
        {
            newSlot = manaSlotTemplate.GenerateManaSphere(storedManaZone);
        }
        else
        {
            newSlot = EmptyStoredSlots.Dequeue();

            // Moving a reused image to the last sibling keeps the on-screen order matching
            // StoredSlots, with the newest at the end.
            newSlot.transform.SetAsLastSibling();
            newSlot.gameObject.SetActive(true);
        }

        newSlot.sprite = mana.manaSprite;
        StoredSlots.Add(newSlot); 
    }

    /// <summary>
    /// Removes the overflow slots and starts the wait timer.
    /// </summary>
    /// <param name="amount"></param>
    public IEnumerator OnStoredManaRemoveCoroutine(int amount)
    {
        OnStoredManaRemove(amount);
        yield return _waitForMiscTimer;
    }
    public void OnStoredManaRemove(int amount)
    {
        FMODUnity.RuntimeManager.PlayOneShot(_overflowRemoveEvent);
        // Stops early when fewer images remain than requested, so asking for 5 with 3 shown hides
        // 3.
        for (int i = 0; i < amount; i++)
        {
            if (StoredSlots.Count <= 0)
                break;

            // First added mana is the first to come out
            StoredSlots[0].gameObject.SetActive(false); // Set the stored mana to empty and enqueue
            EmptyStoredSlots.Enqueue(StoredSlots[0]);
            StoredSlots.RemoveAt(0);
        }
    }

    public IEnumerator OnStoredManaDeplete()
    {
        // Waits before the sound and the removal, whereas the other coroutines act first and wait
        // afterwards.
        yield return _waitForMiscTimer;
        FMODUnity.RuntimeManager.PlayOneShot(_overflowDamageEvent);
        OnStoredManaRemove(StoredSlots.Count);
        
    }

    private void Awake()
    {
        // One cached wait object is shared by every coroutine here.
        _waitForMiscTimer = new WaitForSeconds(Utils.miscTimer);
    }

    public void AddJump(ManaJumperHandler jump)
    {
    }

    public void RemoveJump(ManaJumperHandler jump)
    {
    }
}
