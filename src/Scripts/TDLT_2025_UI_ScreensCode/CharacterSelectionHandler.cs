/*
 * Fills a character-selection screen with a main-character slot, a row of selectable slots and a
 * no-character slot, and tracks which slot is selected. PopulateInformation must run before
 * OnCharacterSelected, because selection indexes the arrays it stores. OnCharacterSelected takes
 * either an index into the selectable array or a special id. An id of -1 picks the no-character
 * option, -10 shows the main character's details without changing the selection, and any other
 * out-of-range id shows the extra companion information. Activation and OnEscapePressed open and
 * close the screen and register it with the shared menu controller.
 */
using FMODUnity;
using Tools;
using UnityEngine;

public class CharacterSelectionHandler : MonoBehaviour, IMenuControlable
{
    /************************************************
     * Handles the initialization and fetching of
     * character information
     ************************************************/

    [SerializeField] private SelectableCharacterInformationLayout _charInfo;
    [SerializeField] private GameObject _noCharacterInformation;
    [SerializeField] private GameObject _extraCompanionInformation;

    [SerializeField] private SelectableCharacterLayout _selMainCharLayout;
    [SerializeField] private SelectableCharacterLayout[] _selCharLayout;
    [SerializeField] private SelectableCharacterLayout _selRandomCharLayout;

    [Header("Sounds")]
    [EventRef, SerializeField] private string _openCloseEvent = "";
    [EventRef, SerializeField] private string _characterClickEvent = "";


    //INTERNAL:
    private SelectableMainCharacterData _mainCharacter;
    private SelectableCharacterData[] _selectableCharacters;

    /// <summary>
    /// A value of -1 means the no-character option is chosen. This is the starting state, which
    /// matches the random slot being marked selected in PopulateInformation.
    /// </summary>
    public int SelectedID { get; private set; } = -1;

    public int IgnoredAbility => _charInfo.IgnoredAbility;

    public void PopulateInformation(SelectableMainCharacterData mainCharacter, SelectableCharacterData[] characters)
    {
        _mainCharacter = mainCharacter;
        // The main-character slot is always shown as having a character, with both extra flags
        // off.
        _selMainCharLayout.SetInformation(
                _mainCharacter.Portrait,
                mainCharacter.NoPortrait,
                true, false, false);

        _selectableCharacters = characters;
        // Runs to the shorter of the two arrays. Surplus layouts are left untouched, and surplus
        // characters get no slot.
        for (int i = 0; i < _selCharLayout.Length && i < _selectableCharacters.Length; i++)
        {
            SelectableCharacterData data = _selectableCharacters[i];
            _selCharLayout[i].SetInformation(
                data.Portrait,
                data.NoPortrait,
                data.HasCharacter,
                data.HasTheWitness,
                data.HasTheDivine);
        }

        // Marks the no-character slot as selected to match the starting SelectedID of -1.
        _selRandomCharLayout.CharacterSelection(true);
    }

    public void OnCharacterSelected(int id)
    {
        RuntimeManager.PlayOneShot(_characterClickEvent);

        //Selecting an non-member character:
        if (id < 0 || id >= _selectableCharacters.Length)
        {
            //Selecting the no-character option:
            if (id == -1)
            {
                //Updating selected buttons
                DeselectCharacter(SelectedID);
                // The old slot was just deselected. If it was already -1, that call unselected
                // this same random slot, so it is selected again here.
                _selRandomCharLayout.CharacterSelection(true);
                SelectedID = -1;

                //Reseting the Character Information:
                _noCharacterInformation.SetActive(true);
                _extraCompanionInformation.SetActive(false);
            }
            //Selecting the player character
            else if (id == -10)
            {
                //Updating the Character Information:
                _noCharacterInformation.SetActive(false);
                _extraCompanionInformation.SetActive(false);

                // For -10, SelectedID and the slot highlights are left unchanged, so the main
                // character is shown without becoming the selection.
                _charInfo.SetInformation(_mainCharacter.Character);
            }
            //Selecting the extra death popup informations:
            else
            {
                // Any other out-of-range id lands here, for example -2, or a value equal to the
                // array length.
                _extraCompanionInformation.SetActive(true);
                _noCharacterInformation.SetActive(false);
            }

            return;
        }

        //Selecting a possible character:
        //Updating selected buttons
        DeselectCharacter(SelectedID);
        // At this point id is within _selectableCharacters, and it also indexes _selCharLayout, so
        // that array needs at least as many entries.
        _selCharLayout[id].CharacterSelection(true);
        SelectedID = id;

        //Updating the Character Information:
        _noCharacterInformation.SetActive(false);
        _extraCompanionInformation.SetActive(false);
        CharacterSO data = _selectableCharacters[id].LoadedCharacter;
        _charInfo.SetInformation(data);
    }

    private void DeselectCharacter(int id)
    {
        // Every id outside the selectable range maps to the random slot. This is how a -1
        // selection gets cleared.
        if (id < 0 || id >= _selectableCharacters.Length)
        {
            _selRandomCharLayout.CharacterSelection(false);
            return;
        }

        _selCharLayout[id].CharacterSelection(false);
    }

    public void Activation(bool enabled)
    {
        RuntimeManager.PlayOneShot(_openCloseEvent);
        gameObject.SetActive(enabled);

        // Registering with the menu controller lets escape handling reach this screen while it is
        // open.
        SetMenuControl(enabled);
    }

    public void SetMenuControl(bool enabled)
    {
        // If no menu controller exists, the null-conditional skips registration entirely.
        if (enabled) MiscUtils.menuController?.AddOpenedMenu(this);
        else MiscUtils.menuController?.RemoveOpenedMenu(this);
    }

    public void OnEscapePressed(bool close = true)
    {
        // Escape does nothing while the screen is already hidden, which avoids a second close
        // sound and a second unregister.
        if (!gameObject.activeInHierarchy) return;

        Activation(false);
    }
}
