/*
 * Spawns and recycles combat popups: floating texts, texts with a sprite, and mana icons that fly
 * into a mana bar or an overflow box. Each Start method takes an idle object from a pool or clones
 * a template, places it and asks a text-options asset for a DOTween sequence. When that sequence
 * completes, the object is reset, hidden and returned to the same pool. The coroutine variants let
 * the caller wait until the sequence reaches _waitTime seconds rather than its end. Mana jumps
 * share one pool and report their arrival unless the jump was disrupted.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Serialization;

public class PopUpHandler3D : MonoBehaviour
{

    [Header("Text Templates"), SerializeField]
    private CombatText _fieldTextTemplate;
    [SerializeField] 
    private CombatText _uiTextTemplate;
    
    [Header("Text with Sprite Templates"), SerializeField]
    private CombatSpriteText _fieldTextWithSpriteTemplate;
    [SerializeField] 
    private CombatSpriteText _uiTextWithSpriteTemplate;

    [Header("Text Options"), SerializeField]
    private BaseCombatTextOptions _damageTextOptions;
    [SerializeField]
    private BaseCombatTextOptions _shieldTextOptions;
    [SerializeField]
    private BaseCombatTextOptions _currencyTextOptions;
    [SerializeField] 
    private BaseCombatTextOptions _healTextOptions;
    [SerializeField] 
    private BaseCombatTextOptions _passiveTextOptions;
    [SerializeField] 
    private BaseCombatTextOptions _itemTextOptions;
    [SerializeField]
    private BaseCombatTextOptions _attackTextOptions;
    [SerializeField] 
    private BaseCombatTextOptions _extraTextOptions;
    
    
    [Header("Sprite Text Options"), SerializeField]
    private BaseCombatSpriteTextOptions _statusTextOptions;

    [Header("Mana Jump Template"), SerializeField] 
    private ManaJumperHandler _manaJumperTemplate;
    
    
    [Header("Wait Options")]
    [SerializeField]
    private float _waitTime = .5f;

    /// <summary>
    /// Built once in Awake from _waitTime and reused by JustWaitForPopUpTime, so editing _waitTime
    /// after Awake does not change that wait.
    /// </summary>
    private WaitForSeconds _waitForPopUpTime;
    private void Awake()
    {
        _waitForPopUpTime = new WaitForSeconds(_waitTime);
    }

    #region Damage Section
    /// <summary>
    /// Pools of hidden CombatText objects, one for field texts and one for UI texts. Objects are
    /// taken from the front and returned at the back.
    /// </summary>
    private List<CombatText> _idleFieldTextObjects = new List<CombatText>();
    private List<CombatText> _idleUITextObjects = new List<CombatText>();
    /// <summary>
    /// The caller does not wait here. The text goes back to its pool when the damage sequence
    /// completes, and the type reaches the asset as an int in extra.
    /// </summary>
    public void StartDamageShowcase(bool isFieldText, Vector3 position, int amount, DamageType type)
    {
        CombatText currentText = GetIdleText(isFieldText, out List<CombatText> idleList);

        currentText.transform.position = position;
        _damageTextOptions.PrepareTextOptions(currentText, amount+"", (int)type).OnComplete(() =>
        {
            FinalizeTextShowcase(currentText, idleList);
        });

        // Activation comes after the text and tween are set, so the object appears already
        // configured.
        currentText.gameObject.SetActive(true);
    }
    #endregion

    
    #region Shield Section
    /// <summary>
    /// Shows a shield amount through the shield options asset with the default extra of 0.
    /// </summary>
    public void StartShieldShowcase(bool isFieldText, Vector3 position, int amount)
    {
        CombatText currentText = GetIdleText(isFieldText, out List<CombatText> idleList);
        
        currentText.transform.position = position;
        _shieldTextOptions.PrepareTextOptions(currentText, amount+"").OnComplete(() =>
        {
            FinalizeTextShowcase(currentText, idleList);
        });

        currentText.gameObject.SetActive(true);
    }
    #endregion

    #region Currency Section
    public void StartCurrencyShowcase(bool isFieldText, Vector3 position, int amount, bool isMultiplier)
    {
        CombatText currentText = GetIdleText(isFieldText, out List<CombatText> idleList);
        
        currentText.transform.position = position;

        // Builds the label: with isMultiplier, 3 gives "x3"; otherwise 5 gives "+5" and -5 gives
        // "-5", because the minus comes from the number itself.
        string sign = "";
        if (isMultiplier)
        {
            sign = "x";
        }
        else if(amount >= 0)
        {
            sign = "+";
        }

        sign += amount;

        _currencyTextOptions.PrepareTextOptions(currentText, sign).OnComplete(() =>
        {
            FinalizeTextShowcase(currentText, idleList);
        });

        currentText.gameObject.SetActive(true);
    }
    #endregion
    
    #region Heal Section
    /// <summary>
    /// The heal type reaches the options asset as an int in extra, as with damage.
    /// </summary>
    public void StartHealShowcase(bool isFieldText, Vector3 position, int amount, HealType type)
    {
        CombatText currentText = GetIdleText(isFieldText, out List<CombatText> idleList);
        
        currentText.transform.position = position;
        _healTextOptions.PrepareTextOptions(currentText, amount+"", (int)type).OnComplete(() =>
        {
            FinalizeTextShowcase(currentText, idleList);
        });

        currentText.gameObject.SetActive(true);
    }
    #endregion

    #region Item Section

    /// <summary>
    /// Always uses the UI pool. A consumed item is passed to the options asset as extra 1,
    /// otherwise as 0.
    /// </summary>
    public IEnumerator StartItemShowcase(Vector3 position, string itemName, bool itemConsumed)
    {
        CombatText currentText = GetIdleText(false, out List<CombatText> idleList);
        
        currentText.transform.position = position;
        Sequence seq = _itemTextOptions.PrepareTextOptions(currentText, itemName, itemConsumed ? 1 : 0);
        seq.OnComplete(() =>
        {
            FinalizeTextShowcase(currentText, idleList);
        });

        currentText.gameObject.SetActive(true);

        // Resumes the caller once the sequence reaches _waitTime seconds, while the rest of the
        // animation keeps playing.
        yield return seq.WaitForPosition(_waitTime);
    }
    #endregion

    #region Passive Section

    public IEnumerator StartPassiveShowcase(bool isFieldText, Vector3 position, string passiveName)
    {
        CombatText currentText = GetIdleText(isFieldText, out List<CombatText> idleList);
        
        currentText.transform.position = position;
        Sequence seq = _passiveTextOptions.PrepareTextOptions(currentText, passiveName);
        seq.OnComplete(() =>
        {
            FinalizeTextShowcase(currentText, idleList);
        });

        currentText.gameObject.SetActive(true);

        yield return seq.WaitForPosition(_waitTime);
    }

    /// <summary>
    /// Shows several passive labels at once. The three arrays are read by the same index up to
    /// positions.Length, and isUIText is negated because GetIdleText expects a field flag.
    /// </summary>
    public IEnumerator StartMultiplePassiveShowcase(bool[] isUIText, Vector3[] positions, string[] passiveName)
    {
        Sequence seq = null;
        
        for (int i = 0; i < positions.Length; i++)
        {
            CombatText currentText = GetIdleText(!isUIText[i], out List<CombatText> idleList);
        
            currentText.transform.position = positions[i];
            // currentText and idleList are declared inside the loop, so each completion callback
            // returns its own text to its own pool.
            seq = _passiveTextOptions.PrepareTextOptions(currentText, passiveName[i]);
            seq.OnComplete(() =>
            {
                FinalizeTextShowcase(currentText, idleList);
            });

            currentText.gameObject.SetActive(true);
        }

        // Only the last sequence is waited on. With empty arrays seq stays null and the coroutine
        // ends without waiting.
        if (seq != null)
        {
            yield return seq.WaitForPosition(_waitTime);
        }
        
    }

    #endregion

    #region Attack Section

    /// <summary>
    /// Same flow as the passive showcase, using the attack options asset with the default extra of
    /// 0.
    /// </summary>
    public IEnumerator StartAttackShowcase(bool isFieldText, Vector3 position, string attackName)
    {
        CombatText currentText = GetIdleText(isFieldText, out List<CombatText> idleList);
        
        currentText.transform.position = position;
        Sequence seq = _attackTextOptions.PrepareTextOptions(currentText, attackName);
        seq.OnComplete(() =>
        {
            FinalizeTextShowcase(currentText, idleList);
        });

        currentText.gameObject.SetActive(true);

        yield return seq.WaitForPosition(_waitTime);

    }
    
    #endregion
    
    #region Extra Text Section

    public IEnumerator StartExtraTextShowcase(bool isFieldText, Vector3 position, string textContent)
    {
        CombatText currentText = GetIdleText(isFieldText, out List<CombatText> idleList);
        
        currentText.transform.position = position;
        Sequence seq =_extraTextOptions.PrepareTextOptions(currentText, textContent);
        seq.OnComplete(() =>
        {
            FinalizeTextShowcase(currentText, idleList);
        });

        currentText.gameObject.SetActive(true);

        yield return seq.WaitForPosition(_waitTime);
    }

    #endregion
    
    /// <summary>
    /// Returns the oldest idle text of the requested kind, or clones the matching template when
    /// that pool is empty. Through idleList it also hands back the pool that the text must later
    /// return to.
    /// </summary>
    private CombatText GetIdleText(bool isFieldText, out List<CombatText> idleList)
    {
        CombatText currentText;
        if (isFieldText)
        {
            idleList = _idleFieldTextObjects;
            if (_idleFieldTextObjects.Count > 0)
            {
                currentText = _idleFieldTextObjects[0];
                _idleFieldTextObjects.RemoveAt(0);
            }
            else
            {
                currentText = SpawnNewTextObject(_fieldTextTemplate);
            }
        }
        else
        {
            idleList = _idleUITextObjects;
            if (_idleUITextObjects.Count > 0)
            {
                currentText = _idleUITextObjects[0];
                _idleUITextObjects.RemoveAt(0);
            }
            else
            {
                currentText = SpawnNewTextObject(_uiTextTemplate);
            }
        }

        return currentText;
    }

    /// <summary>
    /// Resets and hides the text before pooling it, so GetIdleText can hand it out again as is.
    /// </summary>
    private void FinalizeTextShowcase(CombatText currentText, List<CombatText> idleList)
    {
        currentText.ResetTextValues();
        currentText.gameObject.SetActive(false);
        idleList.Add(currentText);
    }

    public CombatText SpawnNewTextObject(CombatText textObject)
    {
        // The clone is parented under the template's own parent, so it sits in the same hierarchy
        // as the template.
        var clone = Instantiate(textObject, textObject.transform.parent);
        clone.ResetTextValues();
        return clone;
    }
    #region StatusFieldActivation Section

 

    /// <summary>
    /// Follows the same pooling flow as the text popups but uses sprite texts, and builds the label
    /// from popUpType and amount.
    /// </summary>
    public IEnumerator StartStatusFieldShowcase(bool isFieldText, Vector3 position,
        StatusFieldEffectPopUpType popUpType, int amount, Sprite sprite)
    {
        CombatSpriteText currentText = GetIdleSpriteText(isFieldText, out List<CombatSpriteText> idleList);
        
        currentText.transform.position = position;

        string text = "";
        switch (popUpType)
        {
            case StatusFieldEffectPopUpType.Number:
            case StatusFieldEffectPopUpType.Positive: case StatusFieldEffectPopUpType.Negative:
            case StatusFieldEffectPopUpType.PositiveValue: case StatusFieldEffectPopUpType.NegativeValue:
                // Signed number: 3 gives "+3" and -2 gives "-2".
                text = (amount >= 0 ? "+" : "") + amount;
                break;
            case StatusFieldEffectPopUpType.Sign:
                // Only the sign is shown, so 3 gives "+" and -2 gives "-".
                text = (amount >= 0 ? "+" : "-");
                break;
            // Grouped types share a caption above the signed amount. A type with no case leaves
            // the text empty.
            case StatusFieldEffectPopUpType.AllPositiveStatus: case StatusFieldEffectPopUpType.BuffTime:
                text = "All positive Status\n" + (amount >= 0 ? "+" : "") + amount;
                break;
            case StatusFieldEffectPopUpType.AllNegativeStatus: case StatusFieldEffectPopUpType.DebuffTime:
                text = "All negative Status\n" + (amount >= 0 ? "+" : "") + amount;
                break;
            case StatusFieldEffectPopUpType.AllPositiveField: case StatusFieldEffectPopUpType.SwapPositivesUp:
                text = "All positive Field\n" + (amount >= 0 ? "+" : "") + amount;
                break;
            case StatusFieldEffectPopUpType.AllNegativeField: case StatusFieldEffectPopUpType.SwapPositivesDown:
                text = "All negative Field\n" + (amount >= 0 ? "+" : "") + amount;
                break;
            case StatusFieldEffectPopUpType.Removed:
                text = "Removed";
                break;
            case StatusFieldEffectPopUpType.AllStatusRemoved:
                text = "All Status Lost";
                break;
        }
        
        // The sprite is passed through to the options asset, and extra keeps its default of 0.
        Sequence seq = _statusTextOptions.PrepareSpriteTextOptions(currentText, text, sprite);
        
        seq.OnComplete(() =>
        {
            FinalizeSpriteTextShowcase(currentText, idleList);
        });

        currentText.gameObject.SetActive(true);

        yield return seq.WaitForPosition(_waitTime);
    }


    #endregion

    #region Sprite Text Section

    private List<CombatSpriteText> _idleFieldSpriteTextObjects = new List<CombatSpriteText>();
    private List<CombatSpriteText> _idleUISpriteTextObjects = new List<CombatSpriteText>();
    /// <summary>
    /// Uses the same front-of-list reuse as GetIdleText, over the sprite-text pools and templates.
    /// </summary>
    private CombatSpriteText GetIdleSpriteText(bool isFieldText, out List<CombatSpriteText> idleList)
    {
        CombatSpriteText currentText;
        if (isFieldText)
        {
            idleList = _idleFieldSpriteTextObjects;
            if (_idleFieldSpriteTextObjects.Count > 0)
            {
                currentText = _idleFieldSpriteTextObjects[0];
                _idleFieldSpriteTextObjects.RemoveAt(0);
            }
            else
            {
                currentText = SpawnNewSpriteTextObject(_fieldTextWithSpriteTemplate);
            }
        }
        else
        {
            idleList = _idleUISpriteTextObjects;
            if (_idleUISpriteTextObjects.Count > 0)
            {
                currentText = _idleUISpriteTextObjects[0];
                _idleUISpriteTextObjects.RemoveAt(0);
            }
            else
            {
                currentText = SpawnNewSpriteTextObject(_uiTextWithSpriteTemplate);
            }
        }

        return currentText;
    }

    /// <summary>
    /// Sprite counterpart of FinalizeTextShowcase; it resets, hides and pools the object.
    /// </summary>
    private void FinalizeSpriteTextShowcase(CombatSpriteText currentText, List<CombatSpriteText> idleList)
    {
        currentText.ResetTextSpriteValues();
        currentText.gameObject.SetActive(false);
        idleList.Add(currentText);
    }

    public CombatSpriteText SpawnNewSpriteTextObject(CombatSpriteText textObject)
    {
        var clone = Instantiate(textObject, textObject.transform.parent);
        clone.ResetTextSpriteValues();
        return clone;
    }
    

    #endregion

    #region Mana Jump Section

    /// <summary>
    /// One pool is shared by bar jumps, overflow jumps and consumption, so a jumper returned by any
    /// of them can serve any other.
    /// </summary>
    private List<ManaJumperHandler> _idleManaJumpers = new List<ManaJumperHandler>();

    /// <summary>
    /// Flies the slot's mana icon from jumpInfo.startPosition to the bar position of slot. The slot
    /// receives the jumper through StartJump before completion, and EndJump runs only after the
    /// jumper is pooled.
    /// </summary>
    public void ProcessManaJump(JumpAnimationInformation jumpInfo, int slot, IManaBarUIJumpInfo manaBarHandler,
        ManaSlotUIInfo slotInfo)
    {
        ManaJumperHandler manaJumper;
        if (_idleManaJumpers.Count > 0)
        {
            manaJumper = _idleManaJumpers[0];
            _idleManaJumpers.RemoveAt(0);
        }
        else
        {
            manaJumper = SpawnNewManaJumper(_manaJumperTemplate);
        }

        ManaColorSO mana = slotInfo.Mana;
        manaJumper.SetInformation(jumpInfo.startPosition, mana.manaSprite);

        Vector3 jumpPosition = manaBarHandler.GetManaSlotPosition(slot);
        Sequence seq = manaJumper.GenerateJumpSequence(jumpInfo.startsOnUI, jumpPosition);

        slotInfo.StartJump(manaJumper);
        
        seq.OnComplete(() =>
        {
            // Mana is read again at arrival, so the slot's mana at that moment is what gets added
            // to the bar.
            mana = slotInfo.Mana;
            // A disrupted jump adds nothing, but the jumper is still pooled and the slot's jump is
            // still ended.
            if (!manaJumper.JumpDisrupted)
            {
                manaBarHandler.AddManaToManaBar(slot, mana, true);
            }

            FinalizeManaJump(manaJumper);
            slotInfo.EndJump();
        });
    }

    /// <summary>
    /// Works like ProcessManaJump, but the target is the overflow box and the mana is fixed at call
    /// time. The jumper is registered with AddJump and removed with RemoveJump after it is pooled.
    /// </summary>
    public void ProcessOverflowManaJump(JumpAnimationInformation jumpInfo, ManaColorSO mana,
        IOverflowUIJumpInfo overflowHandler)
    {
        ManaJumperHandler manaJumper;
        if (_idleManaJumpers.Count > 0)
        {
            manaJumper = _idleManaJumpers[0];
            _idleManaJumpers.RemoveAt(0);
        }
        else
        {
            manaJumper = SpawnNewManaJumper(_manaJumperTemplate);
        }

        manaJumper.SetInformation(jumpInfo.startPosition, mana.manaSprite);

        Vector3 jumpPosition = overflowHandler.OverflowBoxPosition;
        Sequence seq = manaJumper.GenerateJumpSequence(jumpInfo.startsOnUI, jumpPosition);

        overflowHandler.AddJump(manaJumper);

        seq.OnComplete(() =>
        {
            if (!manaJumper.JumpDisrupted)
            {
                overflowHandler.AddManaToOverflow(mana);
            }

            FinalizeManaJump(manaJumper);
            overflowHandler.RemoveJump(manaJumper);
        });
    }

    /// <summary>
    /// Hides the jumper and pools it; consumption uses ResetInformation instead.
    /// </summary>
    public void FinalizeManaJump(ManaJumperHandler manaJumper)
    {
        manaJumper.HideInformation();
        _idleManaJumpers.Add(manaJumper);
    }

    /// <summary>
    /// Flies a mana icon from startManaPosition back to jumpInfo.startPosition. When the slot has a
    /// jump in flight, the icon is hidden and the consumption waits until that jump would end. The
    /// incoming jump is also disrupted.
    /// </summary>
    public void ProcessManaConsumption(JumpAnimationInformation jumpInfo, ManaSlotUIInfo slotInfo,
        Vector3 startManaPosition)
    {
        ManaJumperHandler manaJumper;
        if (_idleManaJumpers.Count > 0)
        {
            manaJumper = _idleManaJumpers[0];
            _idleManaJumpers.RemoveAt(0);
        }
        else
        {
            manaJumper = SpawnNewManaJumper(_manaJumperTemplate);
        }

        manaJumper.SetInformation(startManaPosition, slotInfo.Mana.manaSprite);
        
        Vector3 jumpPosition = jumpInfo.startPosition;
        Sequence seq = manaJumper.GenerateConsumptionSequence(jumpInfo.startsOnUI, jumpPosition);

        seq.OnComplete(() =>
        {
            FinalizeManaConsumption(manaJumper);
            
        });
        
        // The consumption sequence is created first. When the slot is mid-jump, it is nested in a
        // delayed sequence rather than rebuilt.
        if (slotInfo.IsJumping)
        {
            var jump = slotInfo.JumpHandler;
            manaJumper.SpriteActivation(false);
            Sequence sec = DOTween.Sequence();
            
            // The icon reappears only when the delayed consumption actually starts.
            seq.OnStart(() =>
            {
                manaJumper.SpriteActivation(true);
            });
            
            sec.Append(seq);
            // The delay is the incoming jump's remaining time without loops: a 1.2 second jump
            // that is 0.5 seconds in gives a 0.7 second delay.
            sec.SetDelay(jump.CurrentSequence.Duration(false) - jump.CurrentSequence.Elapsed(false));
            
            // ProcessManaJump's completion callback adds mana to the bar only when JumpDisrupted
            // is false.
            slotInfo.JumpHandler.DisruptJump();
            
        }

    }

    public void FinalizeManaConsumption(ManaJumperHandler manaJumper)
    {
        manaJumper.ResetInformation();
        _idleManaJumpers.Add(manaJumper);
    }
    
    /// <summary>
    /// Unlike text clones, jumpers are not reset when spawned.
    /// </summary>
    private ManaJumperHandler SpawnNewManaJumper(ManaJumperHandler manaJumper)
    {
        return Instantiate(manaJumper, manaJumper.transform.parent);
    }

    #endregion

    /// <summary>
    /// Waits the cached _waitTime without tying the wait to any sequence.
    /// </summary>
    public IEnumerator JustWaitForPopUpTime()
    {
        yield return _waitForPopUpTime;
    }

}
