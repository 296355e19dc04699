/*
 * Plays three logo splashes one after another with DOTween and then hides itself. A caller
 * activates the object with ActivateSplashScreen and runs ProcessSplashScreens as a coroutine,
 * which builds one sequence in _splashSequence and waits on it. OnSplashClicked shares that field:
 * completing the sequence ends the wait early, so the coroutine then deactivates the object. Each
 * logo fades in while growing to 110% scale, then fades out.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Script that controls the splash screens at the start of the game
/// </summary>
public class SplashScreenUIHandler : MonoBehaviour
{
    [Header("Tween Data")]
    [SerializeField] private float _fadeInTime = 2f;
    [SerializeField] private float _fadeOutTime = 1f;
    [SerializeField] private float _waitToFadeTime = 1.5f;
    [SerializeField] private float _waitToNextTime = 0.5f;

    [Header("References")]
    [SerializeField] private Image _dalsaTraIntro;
    [SerializeField] private Image _hellbentIntro;
    [SerializeField] private Image _fmodIntro;
    [SerializeField] private GameObject _backgroundSplash;

    private Sequence _splashSequence;

    /// <summary>
    /// Activates the splash screen
    /// </summary>
    public void ActivateSplashScreen()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Process of the splash screen
    /// </summary>
    /// <returns></returns>
    public IEnumerator ProcessSplashScreens()
    {
        _splashSequence = DOTween.Sequence();

        //FMOD
        Tween fadeIn = _fmodIntro.DOFade(1f, _fadeInTime);
        Tween fadeOut = _fmodIntro.DOFade(0f, _fadeOutTime);
        // The scale runs _fadeInTime + _waitToFadeTime (2 + 1.5 = 3.5 s by default), and the
        // fade-out is appended after it, so the logo stays fully visible for about 1.5 s.
        Tween scale = _fmodIntro.transform.DOScale(Vector3.one * 1.1f, _fadeInTime+_waitToFadeTime);

        _splashSequence.Join(fadeIn);
        _splashSequence.Join(scale);
        _splashSequence.Append(fadeOut);
        _splashSequence.AppendInterval(_waitToNextTime);

        //Hellbent
        fadeIn = _hellbentIntro.DOFade(1f, _fadeInTime);
        fadeOut = _hellbentIntro.DOFade(0f, _fadeOutTime);
        scale = _hellbentIntro.transform.DOScale(Vector3.one * 1.1f, _fadeInTime + _waitToFadeTime);

        _splashSequence.Join(fadeIn);
        _splashSequence.Join(scale);
        _splashSequence.Append(fadeOut);
        _splashSequence.AppendInterval(_waitToNextTime);

        //DalsaTra
        fadeIn = _dalsaTraIntro.DOFade(1f, _fadeInTime);
        fadeOut = _dalsaTraIntro.DOFade(0f, _fadeOutTime);
        scale = _dalsaTraIntro.transform.DOScale(Vector3.one * 1.1f, _fadeInTime + _waitToFadeTime);

        _splashSequence.Append(fadeIn);
        _splashSequence.Join(scale);
        _splashSequence.Append(fadeOut);

        // Returns when the sequence finishes or is forced to its end by Complete.
        yield return _splashSequence.WaitForCompletion();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Handles the event when the splash screen has been pressed
    /// </summary>
    public void OnSplashClicked()
    {
        _backgroundSplash.SetActive(false);
        // Complete jumps every tween to its final value at once, so the coroutine's wait ends and
        // the object is turned off.
        _splashSequence.Complete();
    }
}
