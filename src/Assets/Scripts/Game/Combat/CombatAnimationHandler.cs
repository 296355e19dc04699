/*
 * Plays ability attack animations using pooled action handlers: one per target slot, or a single
 * one for full-screen effects. All handlers share one AnimatorOverrideController whose first clip
 * is swapped for the ability's clip. Only one animation runs at a time: a caller waits on
 * _playingAnimation, then places and activates handlers, fires audio at their average position,
 * and after the clip length resets the handlers and returns them to the idle pools.
 * OnAnimationInterrupt cuts the wait short and hands cleanup to FinalizeInterruptAnimations, and
 * SetAttackLocations must provide the slot transforms before in-slot play.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using Tools;
using UnityEngine.UI;
using System.Linq;

public class CombatAnimationHandler : MonoBehaviour, ICombatAnimationHandlerUtils
{
    /// <summary>
    /// These templates are cloned by SpawnNewActionHandler. The character template's animator
    /// controller also seeds the shared override controller in Start.
    /// </summary>
    [SerializeField] private AbilityActionHandler _characterActionHandlerTemplate = default;
    [SerializeField] private AbilityActionHandler _enemyActionHandlerTemplate = default;
    /// <summary>
    /// The pools are split by side. A handler moves from idle to in-use when it is placed and back
    /// after ResetHandler, so the in-use lists are empty between animations.
    /// </summary>
    private List<AbilityActionHandler> _idleCharacterActionHandlers = new List<AbilityActionHandler>();
    private List<AbilityActionHandler> _inUseCharacterActionHandlers = new List<AbilityActionHandler>();
    private List<AbilityActionHandler> _idleEnemyActionHandlers = new List<AbilityActionHandler>();
    private List<AbilityActionHandler> _inUseEnemyActionHandlers = new List<AbilityActionHandler>();
    /// <summary>
    /// When false, both play methods return immediately without waiting on the gate or playing
    /// anything.
    /// </summary>
    private bool CanTriggerAnimations { get; set; } = true;

    private Transform _bigAnimationLocation;
    private Transform[] _characterAttackLocations;
    private Transform[] _enemyAttackLocations;

    /// <summary>
    /// Assigned to every active handler, so its single override decides the clip they all play.
    /// </summary>
    private AnimatorOverrideController _aoc;
    /// <summary>
    /// Holds one entry per clip of the controller, each first mapped to itself. Only index 0 is
    /// ever replaced, so whichever clip the controller lists first is the one swapped.
    /// </summary>
    List<KeyValuePair<AnimationClip, AnimationClip>> overrideAnims;
    /// <summary>
    /// Set by OnAnimationInterrupt and cleared just before each wait loop starts, so an interrupt
    /// raised before playback reaches that loop is discarded.
    /// </summary>
    private bool _interruptAnimation = false;
    /// <summary>
    /// Gate that lets only one animation run at a time. It is cleared at the end of a normal play
    /// or by FinalizeInterruptAnimations.
    /// </summary>
    private bool _playingAnimation = false;
    /// <summary>
    /// Built once in Awake from Utils.animationWaitTimer and reused for the pause after each
    /// animation.
    /// </summary>
    private WaitForSeconds _animationWaitTimer;

    public void SetAttackLocations(Transform[] characterAttackLocations, Transform[] enemyAttackLocations, Transform bigAnimationLocation)
    {
        _enemyAttackLocations = enemyAttackLocations;
        _characterAttackLocations = characterAttackLocations;
        _bigAnimationLocation = bigAnimationLocation;
    }

    private void Awake()
    {
        _animationWaitTimer = new WaitForSeconds(Utils.animationWaitTimer); 
    }

    private void Start()
    {
        // Needs the character template to have an Animator with a runtime controller. The play
        // methods rely on _aoc and overrideAnims having been built here.
        _aoc = new AnimatorOverrideController(_characterActionHandlerTemplate.Animator.runtimeAnimatorController);
        overrideAnims = new List<KeyValuePair<AnimationClip, AnimationClip>>();
        foreach (AnimationClip clip in _aoc.animationClips)
        {
            overrideAnims.Add(new KeyValuePair<AnimationClip, AnimationClip>(clip, clip));
        }
    }

    public void SetActivation(bool active)
    {
        CanTriggerAnimations = active;
    }

    /// <summary>
    /// Plays the ability clip on each target. It returns early when animations are disabled, the
    /// visuals are null or compare equal to null, the clip is missing or there are no targets.
    /// </summary>
    public IEnumerator PlayInSlotAttackAnimations(AttackVisualsSO visuals, TargetSlotInfo[] targets, bool areTargetSlots)
    {
        if (!CanTriggerAnimations)
            yield break;

        // Equals(null) also catches an object whose reference is set but which compares equal to
        // null, as Unity does for destroyed objects.
        if (visuals == null || visuals.Equals(null))
            yield break;

        if (visuals.animation == null)
            yield break;

        if (targets == null || targets.Length == 0)
            yield break;

       // Waits frame by frame until the previous animation releases the gate. The flag is claimed
       // in the same frame the loop exits, so with coroutines on the main thread two plays cannot
       // pass together.
       while (_playingAnimation)
       {
            yield return null;
            continue;
       }
       _playingAnimation = true;
       // Only entry 0 is replaced, so the ability clip stands in for the controller's first listed
       // clip on every handler that uses _aoc.
       overrideAnims[0] = new KeyValuePair<AnimationClip, AnimationClip>(overrideAnims[0].Key, visuals.animation);
       _aoc.ApplyOverrides(overrideAnims);

       AbilityActionHandler actionHandler;
       Vector3 animationLocation;
       Vector3 averageLocation = Vector3.zero;

        foreach (TargetSlotInfo targetInfo in targets)
        {
            if (targetInfo.IsTargetCharacterSlot)
            {
               
                // Reuses the idle handler at the front of the pool and spawns a clone only when
                // the pool is empty, so each pool grows to the largest count needed at once.
                if (_idleCharacterActionHandlers.Count > 0)
                {
                    actionHandler = _idleCharacterActionHandlers[0];
                    _idleCharacterActionHandlers.RemoveAt(0);
                }
                else
                {
                    actionHandler = SpawnNewActionHandler(_characterActionHandlerTemplate);
                }

                animationLocation = _characterAttackLocations[targetInfo.SlotID].position;
                // When aiming at units rather than slots, the handler sits midway between the
                // unit's first and last slot. For example, a size-3 unit at slot 1 gives slot 1's
                // position plus half the way to slot 3; a size-1 unit stays on its own slot.
                if (!areTargetSlots && targetInfo.HasUnit) 
                {
                    animationLocation = _characterAttackLocations[targetInfo.Unit.SlotID].position;
                    animationLocation += ((_characterAttackLocations[targetInfo.Unit.SlotID + targetInfo.Unit.Size - 1].position - animationLocation) * 0.5f);
                }

                var actHanTransform = actionHandler.transform;
               actHanTransform.position = animationLocation;
               // The rotation still comes from the targeted slot, not from the unit's first slot.
               actHanTransform.rotation = _characterAttackLocations[targetInfo.SlotID].rotation;
            }
            else
            {
               if (_idleEnemyActionHandlers.Count > 0)
               {
                   actionHandler = _idleEnemyActionHandlers[0];
                   _idleEnemyActionHandlers.RemoveAt(0);
               }
               else
               {
                   actionHandler = SpawnNewActionHandler(_enemyActionHandlerTemplate);
               }

                animationLocation = _enemyAttackLocations[targetInfo.SlotID].position;
                if (!areTargetSlots && targetInfo.HasUnit) 
                {
                    animationLocation = _enemyAttackLocations[targetInfo.Unit.SlotID].position;
                    animationLocation += ((_enemyAttackLocations[targetInfo.Unit.SlotID + targetInfo.Unit.Size - 1].position - animationLocation) * 0.5f);
                } 

                var actHanTransform = actionHandler.transform;
               actHanTransform.position = animationLocation;
               actHanTransform.rotation = _enemyAttackLocations[targetInfo.SlotID].rotation;
            }
            // Positions are summed here so the audio can later play from their average.
            averageLocation += animationLocation;

           // Every handler gets the same override controller and so plays the same ability clip.
           actionHandler.Animator.runtimeAnimatorController = _aoc;
           actionHandler.gameObject.SetActive(true);

           if (targetInfo.IsTargetCharacterSlot)
           {
               _inUseCharacterActionHandlers.Add(actionHandler);
           }
           else
           {
               _inUseEnemyActionHandlers.Add(actionHandler);
           }
        }

       //Audio setup
       if (visuals.audioReference != "")
       {
            // Mathf.Max keeps the divisor at least 1, although targets is non-empty here. For
            // example, targets at x=0 and x=4 put the sound at x=2.
            float targetsLength = Mathf.Max(1, targets.Length);
            averageLocation /= targetsLength;
            RuntimeManager.PlayOneShot(visuals.audioReference, averageLocation);
       }

       _interruptAnimation = false;
       // Counts down the clip length by frame time. On an interrupt, the remaining time goes to
       // FinalizeInterruptAnimations and this coroutine ends, leaving _playingAnimation set until
       // that cleanup finishes.
       for (float waitCounter = visuals.animation.length; waitCounter >= 0.0f; waitCounter -= Time.deltaTime)
       {
           yield return null;

           if (_interruptAnimation)
           {
               StartCoroutine(FinalizeInterruptAnimations(waitCounter));
               yield break;
           }
       }

        // Handlers are returned back to front so each RemoveAt takes the tail and does not shift
        // the indexes still to visit.
        for (int i = _inUseCharacterActionHandlers.Count -1; i >= 0; i--) 
        {
            actionHandler = _inUseCharacterActionHandlers[i];
            _inUseCharacterActionHandlers.RemoveAt(i);
           actionHandler.ResetHandler();
           _idleCharacterActionHandlers.Add(actionHandler);
        }

        for (int i = _inUseEnemyActionHandlers.Count - 1; i >= 0; i--)
        {
            actionHandler = _inUseEnemyActionHandlers[i];
            _inUseEnemyActionHandlers.RemoveAt(i);
           actionHandler.ResetHandler();
           _idleEnemyActionHandlers.Add(actionHandler);
        }

       // A fixed pause after cleanup, still holding the gate, before another play may begin.
       yield return _animationWaitTimer;

       _playingAnimation = false;
    }

    /// <summary>
    /// Plays a single handler at the big-animation location instead of one per target. It uses the
    /// same gate, override, audio and cleanup as in-slot play and always draws from the character
    /// pool.
    /// </summary>
    public IEnumerator PlayFullScreenAttackAnimations(AttackVisualsSO visuals)
    {
        if (!CanTriggerAnimations)
            yield break;

        if (visuals == null || visuals.Equals(null))
            yield break;

        if (visuals.animation == null)
            yield break;

        while (_playingAnimation)
        {
            yield return null;
            continue;
        }
        _playingAnimation = true;
        overrideAnims[0] = new KeyValuePair<AnimationClip, AnimationClip>(overrideAnims[0].Key, visuals.animation);
        _aoc.ApplyOverrides(overrideAnims);

        AbilityActionHandler actionHandler;
        if (_idleCharacterActionHandlers.Count > 0)
        {
            actionHandler = _idleCharacterActionHandlers[0];
            _idleCharacterActionHandlers.RemoveAt(0);
        }
        else
        {
            actionHandler = SpawnNewActionHandler(_characterActionHandlerTemplate);
        }

        Vector3 animationLocation = _bigAnimationLocation.position;
        var actHanTransform = actionHandler.transform;
        actHanTransform.position = animationLocation;
        actHanTransform.rotation = _bigAnimationLocation.rotation;
        Vector3 averageLocation = animationLocation;
        actionHandler.Animator.runtimeAnimatorController = _aoc;
        actionHandler.gameObject.SetActive(true);
        _inUseCharacterActionHandlers.Add(actionHandler);

        //Audio setup
        if (visuals.audioReference != "")
        {
            RuntimeManager.PlayOneShot(visuals.audioReference, averageLocation);
        }

        _interruptAnimation = false;
        for (float waitCounter = visuals.animation.length; waitCounter >= 0.0f; waitCounter -= Time.deltaTime)
        {
            yield return null;

            if (_interruptAnimation)
            {
                StartCoroutine(FinalizeInterruptAnimations(waitCounter));
                yield break;
            }
        }

        for (int i = _inUseCharacterActionHandlers.Count - 1; i >= 0; i--)
        {
            actionHandler = _inUseCharacterActionHandlers[i];
            _inUseCharacterActionHandlers.RemoveAt(i);
            actionHandler.ResetHandler();
            _idleCharacterActionHandlers.Add(actionHandler);
        }

        // The enemy in-use list is drained too, even though this method only adds a character
        // handler.
        for (int i = _inUseEnemyActionHandlers.Count - 1; i >= 0; i--)
        {
            actionHandler = _inUseEnemyActionHandlers[i];
            _inUseEnemyActionHandlers.RemoveAt(i);
            actionHandler.ResetHandler();
            _idleEnemyActionHandlers.Add(actionHandler);
        }

        yield return _animationWaitTimer;

        _playingAnimation = false;
    }

    /// <summary>
    /// Waits out the remaining clip time, then returns every in-use handler to its pool and
    /// releases the gate. It is started with StartCoroutine, so it keeps running after the play
    /// coroutine has ended.
    /// </summary>
    public IEnumerator FinalizeInterruptAnimations(float timeLeft)
    {
        yield return new WaitForSeconds(timeLeft);

        AbilityActionHandler actionHandler;
        for (int i = _inUseCharacterActionHandlers.Count - 1; i >= 0; i--)
        {
            actionHandler = _inUseCharacterActionHandlers[i];
            _inUseCharacterActionHandlers.RemoveAt(i);
            actionHandler.ResetHandler();
            _idleCharacterActionHandlers.Add(actionHandler);
        }

        for (int i = _inUseEnemyActionHandlers.Count - 1; i >= 0; i--)
        {
            actionHandler = _inUseEnemyActionHandlers[i];
            _inUseEnemyActionHandlers.RemoveAt(i);
            actionHandler.ResetHandler();
            _idleEnemyActionHandlers.Add(actionHandler);
        }

        _playingAnimation = false;
    }

    /// <summary>
    /// Only sets a flag; a running play loop notices it one frame later.
    /// </summary>
    public void OnAnimationInterrupt()
    {
        _interruptAnimation = true;
    }

    /// <summary>
    /// Clones the template under the template's own parent and sets this handler as its animation
    /// utilities. The clone is placed in no pool here; the caller adds it to an in-use list.
    /// </summary>
    public AbilityActionHandler SpawnNewActionHandler(AbilityActionHandler actionTemplate)
    {
        AbilityActionHandler newActionHandler = Instantiate(actionTemplate, actionTemplate.transform.parent);
        newActionHandler.AnimationUtils = this;
        return newActionHandler;
    }
}
