// The legend of a navigator (PointerSelectableHandler): which input does what while it is selected.
using System;
using UnityEngine;

[CreateAssetMenu(fileName = "new_LegendData", menuName = "ScriptableObjects/UI/LegendActionData", order = 1)]
public class LegendActionDataSO : ScriptableObject
{
    [Serializable]
    public class LegendAction
    {
        public string actionName;
        public string actionDescription;
    }

    [SerializeField] private LegendAction[] _actions = new LegendAction[0];

    public LegendAction[] Actions => _actions;
}
