// The controls legend panel of combat: shows the current navigator's LegendActionDataSO, one line an action,
// and opens or closes on the legend input.
using TMPro;
using UnityEngine;

public class LegendInformationUI : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private GameObject _legendRoot;
    [SerializeField] private TMP_Text[] _actionTexts = new TMP_Text[0];
    [Header("Data")]
    [SerializeField] private bool _startsOpen;

    public bool IsOpen { get; private set; }

    private void Awake()
    {
        IsOpen = _startsOpen;
        _legendRoot.SetActive(IsOpen);
    }

    public void SetLegend(LegendActionDataSO legendData)
    {
        int count = legendData == null ? 0 : legendData.Actions.Length;
        for (int i = 0; i < _actionTexts.Length; i++)
        {
            bool active = i < count;
            _actionTexts[i].text = active ? $"{legendData.Actions[i].actionName}: {legendData.Actions[i].actionDescription}" : "";
            _actionTexts[i].gameObject.SetActive(active);
        }
    }

    public void ToggleLegend()
    {
        IsOpen = !IsOpen;
        _legendRoot.SetActive(IsOpen);
    }
}
