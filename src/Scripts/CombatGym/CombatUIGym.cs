/*
 * Test harness of UI handlers that drive a CombatVisualizationController from toggles and input
 * fields. The mana bar handlers read toggle states to choose which controller coroutine to start
 * on the main or yellow bar, and fill slots with random entries from manas. The overflow handlers
 * use the mana at the pressed index instead. Start initializes the controller's mana display, so
 * the mana handlers expect that to have run first. Handlers that parse InputField text use
 * int.Parse, which throws a FormatException on empty or non-numeric text.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CombatUIGym : MonoBehaviour
{
    [Header("References")]
    public CombatVisualizationController CVC;
    /// <summary>
    /// Must be non-empty: Start reads manas[0], and RandomMana indexes into it.
    /// </summary>
    public ManaColorSO[] manas = null;
    public AbilitySO attackTest = null;
    public CharacterSO[] characterTest = null;
    public EnemySO[] enemyTest = null;
    public BaseWearableSO[] itemTest = null;
    public BasePassiveAbilitySO[] passiveTest = null;
    public StatusEffectInfoSO[] statusTest = null;
    public SlotStatusEffectInfoSO[] fieldTest = null;

    [Header("ManaBar References")]
    public Toggle manaBarJump = null;
    public Toggle addSingle = null;
    public Toggle addVarious = null;
    public Toggle addVariousDifferent = null;
    public Toggle randomizeManaBarToggle = null;
    /// <summary>
    /// Toggle i marks slot i of the main bar for the various-slot handlers; yellowBarToggles works
    /// the same way for the yellow bar.
    /// </summary>
    public Toggle[] mainBarToggles = null;
    public Toggle[] yellowBarToggles = null;

    [Header("Overflow References")]
    public InputField overflowAmount;
    public Toggle overflowJump = null;

    [Header("Cost References")]
    public InputField[] costInputs = null;
    public Toggle[] costPossibleMana = null;
    public Toggle addCost = null;

    [Header("Attack References")]
    public InputField attackTimeInput;

    [Header("Info References")]
    public InputField passiveInfoInput;
    public InputField statusInfoInput;
    public InputField fieldInfoInput;

    /// <summary>
    /// Runs ManaInitialization before LuckyManaInitialization, which is given slot 0 and the first
    /// mana.
    /// </summary>
    private void Start() {
        CVC.ManaInitialization();
        CVC.LuckyManaInitialization(0, manas[0]);
    }

    #region Fast Test Methods Thingy
    public void OnFastTest1Clicked() {
    }

    public void OnFastTest2Clicked() {
    }
    
    public void OnFastTest3Clicked() {

    }
    #endregion

    /// <summary>
    /// Random.Range with ints excludes the upper bound, so the result is one of manas[0] to
    /// manas[Length - 1].
    /// </summary>
    private ManaColorSO RandomMana() {
        int randomIndex = Random.Range(0, manas.Length);
        return manas[randomIndex];
    }

    #region ManaBar Methods

    public void OnMainManaPressed(int index) {
        OnManaPressed(ManaBarType.Main, index);
    }

    public void OnYellowManaPressed(int index) {
        OnManaPressed(ManaBarType.Yellow, index);
    }

    /// <summary>
    /// With addSingle on, a random mana is added to the slot; otherwise the slot is emptied. jmp
    /// stays null when manaBarJump is off and is passed to the controller as null.
    /// </summary>
    private void OnManaPressed(ManaBarType type, int index) {
        if (addSingle.isOn) {
            JumpAnimationInformation jmp = null;
            if (manaBarJump.isOn)
                jmp = new JumpAnimationInformation(false, Vector3.zero);

            StartCoroutine(CVC.AddManaToManaBar(type, index, RandomMana(), jmp));
        } else {
            StartCoroutine(CVC.RemoveManaFromManaBar(type, index));
        }
    }

    /// <summary>
    /// Collects the indexes of toggled slots in ascending order; the list may be empty.
    /// </summary>
    public void OnMainVariousManaPressed() {
        List<int> slots = new List<int>();
        for(int i = 0; i < mainBarToggles.Length; i++) {
            if (mainBarToggles[i].isOn)
                slots.Add(i);
        }
        OnManaVariousPressed(ManaBarType.Main, slots.ToArray());
    }

    public void OnYellowVariousManaPressed() {
        List<int> slots = new List<int>();
        for (int i = 0; i < yellowBarToggles.Length; i++) {
            if (yellowBarToggles[i].isOn)
                slots.Add(i);
        }

        OnManaVariousPressed(ManaBarType.Yellow, slots.ToArray());
    }

    /// <summary>
    /// Toggles are checked in a fixed priority, and if several are on, the first one wins.
    /// addVarious puts one random mana in every slot. addVariousDifferent draws a separate mana per
    /// slot. randomizeManaBarToggle sends per-slot mana to RandomizeManaSlots. When none is on, the
    /// slots are removed.
    /// </summary>
    private void OnManaVariousPressed(ManaBarType type, int[] slots) {
        if (addVarious.isOn) {
            JumpAnimationInformation jmp = null;
            if (manaBarJump.isOn)
                jmp = new JumpAnimationInformation(false, Vector3.zero);

            StartCoroutine(CVC.AddManaToManaBarVariousTimes(type, slots, RandomMana(), jmp));
        } else if(addVariousDifferent.isOn) {
            JumpAnimationInformation jmp = null;
            if (manaBarJump.isOn)
                jmp = new JumpAnimationInformation(false, Vector3.zero);

            ManaColorSO[] mana = new ManaColorSO[slots.Length];
            for (int i = 0; i < mana.Length; i++)
                mana[i] = RandomMana();

            StartCoroutine(CVC.AddVariousManaToManaBar(type, slots, mana, jmp));
        } else if (randomizeManaBarToggle.isOn) {
            ManaColorSO[] mana = new ManaColorSO[slots.Length];
            for (int i = 0; i < mana.Length; i++)
                mana[i] = RandomMana();

            StartCoroutine(CVC.RandomizeManaSlots(type, slots, mana));
        } else {
            StartCoroutine(CVC.RemoveVariousManaFromManaBar(type, slots));
        }
    }

    #endregion

    #region Overflow Methods

    /// <summary>
    /// An amount of 1 or less, including 0 and negatives, starts the single-add coroutine. Larger
    /// amounts use the multi-add one; for example, text 3 calls AddVariousManaToOverflow with
    /// manas[index] and 3.
    /// </summary>
    public void OnAddOverflowMana(int index) {
        int amount = int.Parse(overflowAmount.text);

        JumpAnimationInformation jmp = null;
        if (overflowJump.isOn)
            jmp = new JumpAnimationInformation(false, Vector3.zero);

        if (amount <= 1)
            StartCoroutine(CVC.AddManaToOverflow(manas[index], jmp));
        else
            StartCoroutine(CVC.AddVariousManaToOverflow(manas[index], amount, jmp));
    }

    /// <summary>
    /// Only positive amounts start removal; 0 or a negative value does nothing.
    /// </summary>
    public void OnRemoveOverflowMana() {
        int amount = int.Parse(overflowAmount.text);
        if (amount > 0) {
            StartCoroutine(CVC.RemoveOverflowMana(amount));
        }
    }

    public void OnDepleteOverflowMana() {
        StartCoroutine(CVC.DepleteOverflowMana());
    }

    #endregion

    #region Info Methods
    /// <summary>
    /// Builds random test data. It takes a sprite from a random character or enemy on a coin flip,
    /// then as many random passives, status effects and field effects as the three inputs ask for,
    /// with repeats allowed. It ends with two 0-or-1 values and a random item.
    /// </summary>
    public void OnInfoShow() {
        Sprite sprite = null;
        if (Random.Range(0, 2) == 0) {
            int chara = Random.Range(0, characterTest.Length);
            sprite = characterTest[chara].characterSprite;
        } else {
            int enemy = Random.Range(0, enemyTest.Length);
            sprite = enemyTest[enemy].enemySprite;
        }

        // Each count is parsed separately; a count of 0 or less leaves its list empty.
        int amount = int.Parse(passiveInfoInput.text);
        List<BasePassiveAbilitySO> passives = new List<BasePassiveAbilitySO>();
        for (int i = 0; i < amount; i++) {
            int passive = Random.Range(0, passiveTest.Length);
            passives.Add(passiveTest[passive]);
        }

        amount = int.Parse(statusInfoInput.text);
        List<StatusEffectInfoSO> status = new List<StatusEffectInfoSO>();
        for (int i = 0; i < amount; i++) {
            int status1 = Random.Range(0, statusTest.Length);
            status.Add(statusTest[status1]);
        }

        amount = int.Parse(fieldInfoInput.text);
        List<SlotStatusEffectInfoSO> field = new List<SlotStatusEffectInfoSO>();
        for (int i = 0; i < amount; i++) {
            int field1 = Random.Range(0, fieldTest.Length);
            field.Add(fieldTest[field1]);
        }

        int isdef = Random.Range(0, 2);
        int isUse = Random.Range(0, 2);

        int random = Random.Range(0, itemTest.Length);
        BaseWearableSO item = itemTest[random];
    }

    public void OnInfoHide() {
    }
    #endregion

    #region Cost Methods
    /// <summary>
    /// Each input holds a one-based index into manas, and the first 0 stops reading. For example,
    /// inputs 2, 1, 0, 3 give manas[1] and manas[0], and the 3 is ignored.
    /// </summary>
    public void OnSetUpCost() {
        List<ManaColorSO> finalmanas = new List<ManaColorSO>();
        for(int i = 0; i < costInputs.Length; i++) {
            int manaIndex = int.Parse(costInputs[i].text);
            if (manaIndex == 0)
                break;
            finalmanas.Add(manas[manaIndex - 1]);
        }

        ManaColorSO[] empty = new ManaColorSO[finalmanas.Count];
        Helpers.Populate<ManaColorSO>(empty, null);
    }

    /// <summary>
    /// With addCost on, takes the mana of the first toggled option; toggle i maps to manas[i].
    /// </summary>
    public void OnCostSlotPressed(int index) {
        if (addCost.isOn) {
            for(int i = 0; i < costPossibleMana.Length; i++) {
                if (costPossibleMana[i].isOn) {
                    ManaColorSO selectedMana = manas[i];
                    return;
                }
            }
        }
    }
    #endregion

    #region Attack Methods

    /// <summary>
    /// A positive amount spreads the numbers 1 to amount at random over four buckets, one per copy
    /// of attackTest. For amount 3, one possible result is {2}, {}, {1, 3}, {}. Numbers within a
    /// bucket stay ascending. Otherwise three copies are listed with no charges.
    /// </summary>
    public void OnShowAttackPressed() {
        int amount = int.Parse(attackTimeInput.text);

        List<AbilitySO> finalAbilities = new List<AbilitySO>();

        if(amount > 0) {
            List<List<int>> chargeIndexes = new List<List<int>>();

            for (int i = 0; i < 4; i++) {
                chargeIndexes.Add(new List<int>());
                finalAbilities.Add(attackTest);
            }

            for (int i = 0; i < amount; i++) {
                // Random.Range(0, 4) gives 0 to 3, so the number lands in one of the four buckets.
                int random = Random.Range(0, 4);
                chargeIndexes[random].Add(i + 1);
            }

            List<int[]> finalIndex = new List<int[]>();
            for (int i = 0; i < 4; i++) {
                finalIndex.Add(chargeIndexes[i].ToArray());
            }
        } else {
            for (int i = 0; i < 3; i++) {
                finalAbilities.Add(attackTest);
            }
        }
    }

    public void OnHideAttackPressed() {
    }

    #endregion
}
