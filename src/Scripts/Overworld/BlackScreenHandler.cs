// The scene's black screen: fades it in (to black) and out over time with DOTween; other code waits on the
// returned tween, on IsBlackScreenInTransition, or reads IsFadeActive (the screen is black or going black).
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BlackScreenHandler : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Image _blackScreen;

    [Header("Fade Data")]
    [SerializeField] private bool _startsActive = true;
    [SerializeField] private float _fadeTime = 0.5f;
    [SerializeField] private Ease _fadeEase = Ease.InOutSine;

    private Tween _fadeTween;
    private bool _initialized;

    /// <summary>
    /// True while the screen is black or fading to black
    /// </summary>
    public bool IsFadeActive { get; private set; }

    /// <summary>
    /// True while a fade is running
    /// </summary>
    public bool IsBlackScreenInTransition => _fadeTween != null && _fadeTween.IsActive();

    #region MonoBehaviour
    private void Awake()
    {
        if (!_initialized && _blackScreen != null) SetActivation(_startsActive);
    }

    private void OnDestroy()
    {
        KillFade();
    }
    #endregion

    #region Activation
    /// <summary>
    /// Sets the black screen at once, fully black (true) or fully clear (false)
    /// </summary>
    public void SetActivation(bool enabled)
    {
        _initialized = true;
        KillFade();

        IsFadeActive = enabled;
        SetAlpha(enabled ? 1f : 0f);
        _blackScreen.gameObject.SetActive(enabled);
    }
    #endregion

    #region Fades
    /// <summary>
    /// Fades the screen to black
    /// </summary>
    /// <param name="fadeTime">Fade duration, the default one if negative</param>
    public Tween FadeInBlackScreen(float fadeTime = -1f)
    {
        _initialized = true;
        IsFadeActive = true;
        _blackScreen.gameObject.SetActive(true);

        return StartFade(1f, fadeTime);
    }

    /// <summary>
    /// Fades the black screen out so the scene shows
    /// </summary>
    /// <param name="fadeTime">Fade duration, the default one if negative</param>
    public Tween FadeOutBlackScreen(float fadeTime = -1f)
    {
        _initialized = true;
        IsFadeActive = false;
        _blackScreen.gameObject.SetActive(true);

        return StartFade(0f, fadeTime);
    }

    private Tween StartFade(float targetAlpha, float fadeTime)
    {
        KillFade();
        if (fadeTime < 0f) fadeTime = _fadeTime;

        _fadeTween = _blackScreen.DOFade(targetAlpha, fadeTime).SetEase(_fadeEase).OnComplete(() => OnFadeFinished(targetAlpha));

        return _fadeTween;
    }

    private void OnFadeFinished(float targetAlpha)
    {
        _fadeTween = null;

        // A clear black screen must not block the UI below it
        if (targetAlpha <= 0f && _blackScreen != null)
        {
            _blackScreen.gameObject.SetActive(false);
        }
    }

    private void KillFade()
    {
        _fadeTween?.Kill();
        _fadeTween = null;
    }

    private void SetAlpha(float alpha)
    {
        Color color = _blackScreen.color;
        color.a = alpha;
        _blackScreen.color = color;
    }
    #endregion
}
