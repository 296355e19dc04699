/*
 * Controls the sliding end-turn panel, its tab button sprite and the end-turn button. The panel
 * has three horizontal placements, each stored as a Vector2 whose x becomes anchorMin.x and whose
 * y becomes anchorMax.x: enemy turn, player turn closed, and player turn open. A change of turn
 * slides between the enemy and closed placements, while the tab button or a pending auto-open
 * request toggles between closed and open. IsPanelMoving blocks new open and close tweens until a
 * tween's OnComplete clears it. That same callback records the new open state and clears the
 * auto-open requests. The end-turn button is interactable only on the player's turn while input is
 * unlocked.
 */
using DG.Tweening;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;

public class NextTurnLayout : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private RectTransform _panelRect;
    [SerializeField] private Image _tabButtonImage;
    [SerializeField] private Button _endTurnButton;
    [Header("Button Data")]
    [SerializeField] private Sprite _endTurnClosedSprite;
    [SerializeField] private Sprite _endTurnOpenedSprite;
    [Header("Tween Data")]
    [SerializeField] private float _tweenSpeed = 0.3f;
    [SerializeField] private Vector2 _enemyTurnPosition = Vector2.zero;
    [SerializeField] private Vector2 _playerTurnPositionClose = Vector2.zero;
    [SerializeField] private Vector2 _playerTurnPositionOpen = Vector2.zero;

    [Header("Sound Events")]
    [EventRef]
    [SerializeField] private string _panelPopUpEvent = "";
    [EventRef]
    [SerializeField] private string _panelPopOutEvent = "";
    [EventRef]
    [SerializeField] private string _turnEndClicked = "";

    private bool OnPlayerTurn { get; set; }
    /// <summary>
    /// Input starts locked, so the end-turn button and auto-open stay off until
    /// SetPlayerInputState(false) is called.
    /// </summary>
    private bool PlayerInputLocked { get; set; } = true;

    private bool IsMenuOpen { get; set; }
    private bool ManaAutoOpen { get; set; }
    private bool AbilityAutoOpen { get; set; }
    private bool SwapAutoOpen { get; set; }
    private bool IsPanelMoving { get; set; }


    #region Setting Methods
    /// <summary>
    /// The auto-open requests are cleared on every call, even when the turn is unchanged, but the
    /// slide animation runs only when the turn actually changes.
    /// </summary>
    public void SetPlayerTurnState(bool onPlayerTurn)
    {
        bool oldState = OnPlayerTurn;

        // Set states
        OnPlayerTurn = onPlayerTurn;
        ManaAutoOpen = false;
        AbilityAutoOpen = false;
        SwapAutoOpen = false;
        UpdateEndTurnButton();

        // Trigger Animation
        if (oldState != OnPlayerTurn)
        {
            TriggerSwapTurnAnimation();
        }
    }

    /// <summary>
    /// Unlocking input can trigger an open that was requested while input was locked.
    /// </summary>
    public void SetPlayerInputState(bool playerInputLocked)
    {
        PlayerInputLocked = playerInputLocked;

        UpdateEndTurnButton();
        TryAutoOpenMenu();
    }

    public void SetManaAutoOpenState(bool needsAutoOpen)
    {
        ManaAutoOpen = needsAutoOpen;

        TryAutoOpenMenu();
    }

    public void SetAbilityAutoOpenState(bool needsAutoOpen)
    {
        AbilityAutoOpen = needsAutoOpen;

        TryAutoOpenMenu();
    }

    public void SetSwapAutoOpenState(bool needsAutoOpen)
    {
        SwapAutoOpen = needsAutoOpen;

        TryAutoOpenMenu();
    }
    #endregion

    #region UI Updates
    private void UpdateEndTurnButton()
    {
        _endTurnButton.interactable = OnPlayerTurn && !PlayerInputLocked;
    }

    private void UpdatePanelButtonText(bool isOpen)
    {
        Sprite output = isOpen ? _endTurnOpenedSprite : _endTurnClosedSprite;

        _tabButtonImage.sprite = output;
    }

    private void UpdateAfterMoveAnimation(bool isOpen)
    {
        IsPanelMoving = false;
        ManaAutoOpen = false;
        AbilityAutoOpen = false;
        SwapAutoOpen = false;
        IsMenuOpen = isOpen;
    }
    #endregion

    #region Animation Methods
    /// <summary>
    /// Example: on the player's turn with the menu closed, ManaAutoOpen is set while input is
    /// locked, so nothing happens. Once input unlocks, the menu opens. The flags are cleared before
    /// the tween starts so the request fires only once.
    /// </summary>
    private void TryAutoOpenMenu()
    {
        if (!OnPlayerTurn || IsMenuOpen || PlayerInputLocked)
        {
            return;
        }

        if (ManaAutoOpen || AbilityAutoOpen || SwapAutoOpen)
        {
            ManaAutoOpen = false;
            AbilityAutoOpen = false;
            SwapAutoOpen = false;

            TryOpenMenuAnimation();
        }
    }

    /// <summary>
    /// Toggles the panel: an open menu moves to the closed placement, and a closed one moves to the
    /// open placement.
    /// </summary>
    private void TryOpenMenuAnimation()
    {
        // Menu is moving at the moment or not in player turn, skip
        if (IsPanelMoving || !OnPlayerTurn)
        {
            return;
        }

        IsPanelMoving = true;

        // Current or old position
        Vector2 playerTurnPosition = IsMenuOpen ? _playerTurnPositionClose : _playerTurnPositionOpen;
        Vector2 currentAnchorMin = _panelRect.anchorMin;
        Vector2 currentAnchorMax = _panelRect.anchorMax;
        // Only the x of each anchor changes, and the vertical anchors keep their current values.
        currentAnchorMin.x = playerTurnPosition.x;
        currentAnchorMax.x = playerTurnPosition.y;

        // Sound Event
        if (!IsMenuOpen)
        {
            RuntimeManager.PlayOneShot(_panelPopUpEvent);
        } else
        {
            RuntimeManager.PlayOneShot(_panelPopOutEvent);
        }

        // Update Tab Button
        UpdatePanelButtonText(!IsMenuOpen);

        // Trigger sequential animation for panel movement
        Sequence openMenuTween = DOTween.Sequence();
        openMenuTween.Append(_panelRect.DOAnchorMin(currentAnchorMin, _tweenSpeed));
        openMenuTween.Join(_panelRect.DOAnchorMax(currentAnchorMax, _tweenSpeed));
        // IsMenuOpen is read when the tween completes, and at that point it still holds the state
        // from before the slide, so the stored state becomes its inverse.
        openMenuTween.OnComplete(() => UpdateAfterMoveAnimation(!IsMenuOpen));
    }

    /// <summary>
    /// Unlike TryOpenMenuAnimation, this does not check IsPanelMoving, and on completion the menu
    /// is always recorded as closed.
    /// </summary>
    private void TriggerSwapTurnAnimation()
    {
        IsPanelMoving = true;

        // On the player's turn the panel goes to the closed player placement, and otherwise to the
        // enemy placement.
        Vector2 playerTurnPosition = OnPlayerTurn ? _playerTurnPositionClose : _enemyTurnPosition;
        Vector2 currentAnchorMin = _panelRect.anchorMin;
        Vector2 currentAnchorMax = _panelRect.anchorMax;
        currentAnchorMin.x = playerTurnPosition.x;
        currentAnchorMax.x = playerTurnPosition.y;

        // Update Tab Button
        UpdatePanelButtonText(false);

        // Trigger sequential animation for panel movement
        Sequence swapTurnTween = DOTween.Sequence();
        swapTurnTween.Append(_panelRect.DOAnchorMin(currentAnchorMin, _tweenSpeed));
        swapTurnTween.Join(_panelRect.DOAnchorMax(currentAnchorMax, _tweenSpeed));
        swapTurnTween.OnComplete(() => UpdateAfterMoveAnimation(false));
    }
    #endregion

    #region Interaction Methods
    public void PanelButtonPressed()
    {
        TryOpenMenuAnimation();
    }

    /// <summary>
    /// Plays the click sound and hands the request to CombatManager. Whether the click is possible
    /// at all is governed by the button's interactable state.
    /// </summary>
    public void EndTurnButtonPressed()
    {
        RuntimeManager.PlayOneShot(_turnEndClicked);

        CombatManager.Instance.ProcessImmediateAction(new PlayerNextTurnPressedImmediateAction());
    }
    #endregion
}
