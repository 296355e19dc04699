/*
 * Keeps a pooled list of intent icons for a target. AddInformation appends one icon per sprite,
 * reusing hidden icons from a queue and instantiating the template only when the queue is empty.
 * ClearUsedIntents hides every shown icon and returns it to the queue.
 */
using System.Collections.Generic;
using UnityEngine;

public class TargetIntentListLayout : MonoBehaviour
{
    [Header("Template")]
    [SerializeField] private TargetIntentLayout _intentTemplate = null;

    [Header("References")]
    [SerializeField] private RectTransform _listRect = null;

    private List<TargetIntentLayout> _intentsInUse = new List<TargetIntentLayout>();
    private Queue<TargetIntentLayout> _unusedIntents = new Queue<TargetIntentLayout>();
    public void SetActivation(bool enable)
    {
        gameObject.SetActive(enable);
    }

    public void AddInformation(Sprite[] icons, Color[] colors)
    {
        // Appends to what is already shown, so ClearUsedIntents must run first to replace the
        // list. colors needs at least as many entries as icons.
        for (int i = 0; i < icons.Length; i++) { PrepareUnusedIntent(icons[i], colors[i]); }
    }

    public void ClearUsedIntents()
    {
        for (int i = _intentsInUse.Count - 1; i >= 0; i--)
        {
            TargetIntentLayout usedIntent = _intentsInUse[i];
            _intentsInUse.RemoveAt(i);
            _unusedIntents.Enqueue(usedIntent);
            usedIntent.SetActivation(false);
        }
    }

    private void PrepareUnusedIntent(Sprite icon, Color color)
    {
        if (_unusedIntents.Count <= 0) { GenerateUnusedIntent(); }
        TargetIntentLayout intent = _unusedIntents.Dequeue(); 
        // Moving a reused icon to the last child places it after those already shown, so display
        // order follows call order.
        intent.MoveToLast();
        intent.SetInformation(icon, color);
        intent.SetActivation(true);
        _intentsInUse.Add(intent);
    }

    private void GenerateUnusedIntent()
    {
        TargetIntentLayout intent = Instantiate(_intentTemplate, _listRect);
        _unusedIntents.Enqueue(intent);
    }
}
