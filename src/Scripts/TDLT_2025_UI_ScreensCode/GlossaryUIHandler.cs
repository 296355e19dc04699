/*
 * Runs the glossary menu. A main panel opens one of three sub-panels: passives, status and field
 * effects, or keywords. Each list is built from _glossaryDB the first time its sub-panel opens.
 * _currentGlossary records the open sub-panel, so that OnIconEnter, called back by icons through
 * IGlossaryCalls, can turn an icon id into a database entry for the extra-information panel. Back
 * returns to the main panel. Close also resets the sub-panels, hides the menu and unregisters it
 * from the menu controller. Escape goes back from a sub-panel and closes from the main panel.
 */
using FMODUnity;
using Tools;
using UnityEngine;

public class GlossaryUIHandler : MonoBehaviour, IGlossaryCalls, IMenuControlable
{
    [Header("References")]
    [SerializeField] private GlossaryDataBase _glossaryDB;

    [SerializeField] private GameObject _mainPanel;
    [SerializeField] private GameObject _subPanel;

    [SerializeField] private GameObject _passivePanel;
    [SerializeField] private GameObject _statusFieldPanel;
    [SerializeField] private GameObject _keywordsPanel;

    [SerializeField] private GlossaryListUIPanel _passiveList;
    [SerializeField] private GlossaryListUIPanel _statusList;
    [SerializeField] private GlossaryListUIPanel _fieldList;
    [SerializeField] private GlossaryListUIPanel _keywordList;

    [SerializeField] private ExtraInformationUIHandler _extraPanel;


    [Header("Audio")]
    [EventRef, SerializeField] private string _clickEvent = "";
    [EventRef, SerializeField] private string _backEvent = "";
    [EventRef, SerializeField] private string _openCloseEvent = "";


    /// <summary>
    /// Set by each Show method. OnIconEnter reads it to decide which database array an icon id
    /// refers to.
    /// </summary>
    private GlossaryType _currentGlossary;


    public void OnPassiveShow()
    {
        RuntimeManager.PlayOneShot(_clickEvent);

        _mainPanel.SetActive(false);
        _subPanel.SetActive(true);

        // The Try variant builds the list only on the first open; later opens reuse the icons
        // already set.
        _passiveList.TryInitializePassive(this, _glossaryDB.Passives);
        _currentGlossary = GlossaryType.Passive;
        _passivePanel.SetActive(true);
    }


    public void OnStatusFieldShow()
    {
        RuntimeManager.PlayOneShot(_clickEvent);

        _mainPanel.SetActive(false);
        _subPanel.SetActive(true);

        // Status and field lists share one sub-panel. Status icons use ids from 0 and field icons
        // from 100, so both can be resolved under one glossary type.
        _statusList.TryInitializeStatus(this, _glossaryDB.Status);
        _fieldList.TryInitializeField(this, _glossaryDB.Fields);
        _currentGlossary = GlossaryType.StatusField;
        _statusFieldPanel.SetActive(true);
    }


    public void OnKeywordsShow()
    {
        RuntimeManager.PlayOneShot(_clickEvent);

        _mainPanel.SetActive(false);
        _subPanel.SetActive(true);

        _keywordList.TryInitializeKeyword(this, _glossaryDB.Keywords);
        _currentGlossary = GlossaryType.Keyword;
        _keywordsPanel.SetActive(true);
    }




    public void OnIconEnter(int id)
    {
        switch (_currentGlossary)
        {
            case GlossaryType.Passive:
                GlossaryPassives[] passives = _glossaryDB.Passives;

                // An out-of-range id is ignored, and the extra panel keeps whatever it showed.
                if (id >= 0 && id < passives.Length)
                {
                    _extraPanel.SetGlossaryInformation(passives[id]);
                }

                return;

            case GlossaryType.StatusField:
                StatusEffectInfoSO[] status = _glossaryDB.Status;
                SlotStatusEffectInfoSO[] fields = _glossaryDB.Fields;

                // Example with 5 status entries and 3 fields: id 2 shows status[2], while id 101
                // fails this test, passes the next one (101 < 103), and becomes fields[1].
                if (id >= 0 && id < status.Length)
                {
                    _extraPanel.SetGlossaryInformation(status[id]);
                }
                else if (id < fields.Length + 100)
                {
                    id -= 100;
                    _extraPanel.SetGlossaryInformation(fields[id]);
                }

                return;

            case GlossaryType.Keyword:
                GlossaryKeywords[] keywords = _glossaryDB.Keywords;

                if (id >= 0 && id < keywords.Length)
                {
                    _extraPanel.SetGlossaryInformation(keywords[id]);
                }

                return;
        }
    }

    /// <summary>
    /// Hides the extra panel whichever glossary is open, so no per-type handling is needed.
    /// </summary>
    public void OnIconExit()
    {
        _extraPanel.HideInformation();
    }

    public void OpenGlossaryMenu()
    {
        RuntimeManager.PlayOneShot(_openCloseEvent);

        gameObject.SetActive(true);

        SetMenuControl(true);
    }

    public void OnClosePressed()
    {
        RuntimeManager.PlayOneShot(_openCloseEvent);

        // Every sub-panel is closed and the main panel restored before hiding, so the next
        // OpenGlossaryMenu starts on the main panel.
        _subPanel.SetActive(false);
        _passivePanel.SetActive(false);
        _statusFieldPanel.SetActive(false);
        _keywordsPanel.SetActive(false);

        _mainPanel.SetActive(true);

        gameObject.SetActive(false);

        SetMenuControl(false);
    }


    public void OnBackPressed()
    {
        RuntimeManager.PlayOneShot(_backEvent);

        _subPanel.SetActive(false);
        _passivePanel.SetActive(false);
        _statusFieldPanel.SetActive(false);
        _keywordsPanel.SetActive(false);

        _mainPanel.SetActive(true);
    }

    public void SetMenuControl(bool enabled)
    {
        if (enabled) MiscUtils.menuController?.AddOpenedMenu(this);
        else MiscUtils.menuController?.RemoveOpenedMenu(this);
    }

    public void OnEscapePressed(bool close = true)
    {
        if (!gameObject.activeInHierarchy) return;

        // A visible main panel means no sub-panel is open, so escape closes the whole menu;
        // otherwise escape only goes back one level.
        if (_mainPanel.activeInHierarchy)
        {
            OnClosePressed();
        }
        else
        {
            OnBackPressed();
        }
    }
}
