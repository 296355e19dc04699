/*
 * Abstract base for UI panels that a navigator moves input focus between. Select and deselect set
 * the public flag first and then call the subclass hooks. Setting skipSelection lets focus arrive
 * without running the selection hook. Directional, submit, cancel and action input go straight to
 * subclass overrides.
 */
using UnityEngine;

public abstract class PointerSelectableHandler : MonoBehaviour {
    public bool IsNavigatorSelected { get; private set; }
    /// <summary>
    /// Subclasses write this index and read it back as the base for directional moves.
    /// </summary>
    public int CurrentSelectionIndex { get; protected set; }

    public abstract void UpdateCurrentSelection(int index);
    public void OnNavigatorSelect(PointerSelectableHandler previousNavigator, int index, bool skipSelection) {
        IsNavigatorSelected = true;
        if (!skipSelection) { PerformNavigatorSelection(previousNavigator, index); }
    }
    protected abstract void PerformNavigatorSelection(PointerSelectableHandler previousNavigator, int index);
    public void OnNavigatorDeselect() {
        IsNavigatorSelected = false;
        PerformNavigatorDeselection();
    }
    protected abstract void PerformNavigatorDeselection();
    public abstract void OnSelect(int index);
    public abstract void OnHorizontalMove(int direction);
    public abstract void OnVerticalMove(int direction);
    public abstract void OnSubmit();
    public abstract void OnCancel();
    public abstract void OnAction1();

    public abstract LegendActionDataSO LegendData { get; }
}
