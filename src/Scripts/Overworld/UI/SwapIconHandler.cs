/*
 * Shows or hides three child objects independently: the swap icon, the swapped icon and the
 * availability state object.
 */
using UnityEngine;

public class SwapIconHandler : MonoBehaviour
{
    [Header("Components")]
    [SerializeField]
    private GameObject _swapIcon;
    [SerializeField]
    private GameObject _swappedIcon;
    [SerializeField]
    private GameObject _iconState;

    public void SetSwapActivation(bool active) {  _swapIcon.SetActive(active); }
    public void SetSwappedActivation(bool active) { _swappedIcon.SetActive(active); }
    public void SetAvailability(bool available) {  _iconState.SetActive(available); }
}
