/*
 * Drives the overworld HUD: gold and timer readouts, a zone of card bubbles, a portal bubble that
 * previews the next zone, and the pile button with its show and hide animation. Initialize should
 * run before SetCards, because it sets up the sign database that SetCards reads icons from, and it
 * also loads the first portal background. Card bubbles are pooled: SetCards reuses existing
 * instances, deactivates the spares and creates only the ones still missing, while HideCards keeps
 * them all for later. Both bubble zones appear and vanish by a DOTween scale between zero and one,
 * with FMOD one-shots on the transitions.
 */
using FMODUnity;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class that handles the main UI layout for the overworld. Which includes:
/// - Player gold
/// - Daily timer
/// - Portal upcoming zone
/// - Card bubbles
/// </summary>
public class OverworldUIHandler : MonoBehaviour
{
	#region Variables

	[Header("References")] [SerializeField]
	private PortalSignsDataBaseSO _signsDB;

	[SerializeField]
	private SpecialBackgroundsDataBaseSO _backgroundsDB;

	[SerializeField]
	private Button _pileButton;

	[SerializeField]
	private PriceUILayout _playerMoneyLayout;

	[SerializeField]
	private TimerUILayout _playerTimerLayout;


	#region CardBubbles

	[SerializeField]
	private RectTransform _cardBubbleZone;

	[SerializeField]
	private Transform _cardsHolder;

	[SerializeField]
	private CardVisuals _cardBubbleTemplate;

	[Header("Cards")] [SerializeField]
	private float _bubbleScaleTime = 0.3f;

	[Header("Bosch Button Animation Data")] [SerializeField]
	private Animation _boschButtonAnimation;

	[SerializeField]
	private string _boschShowAnimName = "";

	[SerializeField]
	private string _boschHideAnimName = "";


	/// <summary>
	/// Pool of instantiated bubbles, indexed like the cards array in SetCards; it grows when more
	/// cards arrive and never shrinks.
	/// </summary>
	private List<CardVisuals> _bubbleCards = new();

	/// <summary>
	/// Set to true by SetCards and to false by HideCards.
	/// </summary>
	public bool AreCardsShowing { get; private set; }

	#endregion

	#region PortalBubble

	[Header("Portal")] [SerializeField]
	private RectTransform _portalBubbleZone;

	[SerializeField]
	private PortalVisuals _portalBubble;

	[Header("Portal Sounds")] [SerializeField, EventRef]
	private string _pathsShow = "";

	[SerializeField, EventRef]
	private string _pathsHide = "";

	[SerializeField, EventRef]
	private string _portalShow = "";

	/// <summary>
	/// Flipped by each TryActivatePortal call rather than set to a given value.
	/// </summary>
	public bool IsPortalShowing { get; private set; }

	#endregion

	/// <summary>
	/// Last state applied to the pile button; it starts false, so a first call with false changes
	/// nothing and plays no animation.
	/// </summary>
	private bool _pileButtonState;
	#endregion

	public void Initialize(bool timerEnabled, ZoneType nextZone)
	{
		// SetCards gets its sign icons from this database, so it is prepared before any cards can
		// be shown.
		_signsDB.InitializeSignDB(); // Initialize the signs db
		_playerTimerLayout.SetActivation(timerEnabled);
		SetPortalInformation(nextZone);
	}

	public void SetPileButtonState(bool active)
	{
		// An unchanged state returns early, so repeated calls don't queue the same show or hide
		// animation again.
		if (_pileButtonState == active)
			return;

		_pileButtonState = active;
        _pileButton.interactable = active;

		string animToPlay = active ? _boschShowAnimName : _boschHideAnimName;
        // PlayQueued waits for the animation already running, so quick toggles play show and hide
        // in turn instead of cutting each other off.
        _boschButtonAnimation.PlayQueued(animToPlay);
	}

    public void OnBoschButtonClicked()
    {
        // Only broadcasts the boschClick notification; the response is left to whoever observes
        // it.
        Tools.NtfUtils.notifications.PostNotification(Tools.Utils.boschClick);
    }
	#region CardBubbles
	/// <summary>
	/// Example: with 3 pooled bubbles and 5 cards, the first loop fills bubbles 0–2 and the second
	/// creates bubbles 3 and 4; with 5 pooled and 2 cards, bubbles 2–4 are deactivated. An empty
	/// array hides every bubble but still scales the zone up and marks the cards as showing.
	/// </summary>
	public void SetCards(Card[] cards, bool playSound)
	{
		AreCardsShowing = true;

		for (int i = 0; i < _bubbleCards.Count; ++i) // Some bubbles are already created, then we add with data or add inactive
		{
			if (i < cards.Length)
			{
				_bubbleCards[i].SetData(cards[i].CardID, _signsDB.TryGetSignIcon(cards[i].SignIconType), cards[i].CardType);
				_bubbleCards[i].SetActivation(true);
			}
			else
				_bubbleCards[i].SetActivation(false);
		}

		// Starts at the pool size, and each pass appends exactly one bubble, so _bubbleCards[i]
		// exists by the time SetData runs.
		for (int i = _bubbleCards.Count; i < cards.Length; ++i)  // Need to add more bubbles for each extra card
		{
			GenerateNewCardBubble();
			_bubbleCards[i].SetData(cards[i].CardID, _signsDB.TryGetSignIcon(cards[i].SignIconType), cards[i].CardType);
			_bubbleCards[i].SetActivation(true);
		}

		// OutElastic with amplitude .1 and period .5 gives the zone a short bounce; HideCards
		// scales it back to zero with the default ease.
		_cardBubbleZone.DOScale(Vector3.one, _bubbleScaleTime).SetEase(Ease.OutElastic, .1f, .5f);

		if(playSound)
			PlayPathsShowSound();
	}

	public void HideCards()
	{
		AreCardsShowing = false;

		// Bubbles are hidden, not destroyed, so the next SetCards can reuse them.
		foreach (var bubble in _bubbleCards)
		{
			bubble.Hide();
		}

		_cardBubbleZone.DOScale(Vector3.zero, _bubbleScaleTime);

		PlayPathsHideSound();
	}

	private void GenerateNewCardBubble()
	{
		// The new bubble goes under _cardsHolder and to the end of the pool, so its index matches
		// its card's index in SetCards.
		var bubble = Instantiate(_cardBubbleTemplate, _cardsHolder);

		_bubbleCards.Add(bubble);
	}
	#endregion

	#region Portal Bubble
	public void SetPortalInformation(ZoneType zone)
	{
		// The portal bubble's background is picked per zone type; Initialize calls this, and it
		// stays public so the preview can be changed later.
		var bkg = _backgroundsDB.GetBackground(zone);

		_portalBubble.SetInformation(bkg);
	}

	public void TryActivatePortal(bool playSound)
	{
		// Two calls in a row show and then hide the portal; the sound plays only on showing.
		IsPortalShowing = !IsPortalShowing;

		if (IsPortalShowing)
		{
			if(playSound)
				PlayPortalSelectedSound();

			_portalBubble.SetInteraction(true); // Need to do it before the activation, so the animation isn't played
			_portalBubble.SetActivation(true);
			_portalBubbleZone.DOScale(Vector3.one, _bubbleScaleTime).SetEase(Ease.OutElastic, .1f, .5f);
		}
		else
		{
			_portalBubble.SetInteraction(false); // Need to do it before the deactivation, so the animation isn't played
			// Hiding only turns off interaction and shrinks the zone; the bubble object itself
			// stays active.
			_portalBubbleZone.DOScale(Vector3.zero, _bubbleScaleTime);
		}
	}
	#endregion

	#region Player Information
	public void UpdatePlayerCurrency(int money)
	{
		_playerMoneyLayout.SetInformation(money);
	}

	public void TimerActivation(bool enabled)
	{
		_playerTimerLayout.SetActivation(enabled);
	}

	public void UpdatePlayerTimer(float timer)
	{
		_playerTimerLayout.SetInformation(timer);
	}
	#endregion

	#region Audio
	public void PlayPathsShowSound() => RuntimeManager.PlayOneShot(_pathsShow);

	public void PlayPathsHideSound() => RuntimeManager.PlayOneShot(_pathsHide);

	public void PlayPortalSelectedSound() => RuntimeManager.PlayOneShot(_portalShow);
	#endregion
}
