/*
 * Fills a fixed set of glossary icons from one of four kinds of data: passives, status effects,
 * field effects or keywords. Each kind has a Force method and a Try method. The Force method
 * always rewrites every icon and hides the icons past the data length. The Try method runs only if
 * the panel was never initialized, touches only icons that have data, and hides nothing. Each icon
 * receives the IGlossaryCalls target and an id. Field ids are offset by 100, so a handler can tell
 * them apart from status ids that share one sub-panel.
 */
using UnityEngine;

public class GlossaryListUIPanel : MonoBehaviour
{
    [SerializeField] private GlossaryIconUILayout[] _icons;
    /// <summary>
    /// Shared by all four kinds. Once any initializer has run on this panel, every Try call returns
    /// early, whatever kind it is for.
    /// </summary>
    private bool _initialized;

    public void ForceInitializePassive(IGlossaryCalls calls, BasePassiveAbilitySO[] passives)
    {
        int passiveSize = passives.Length;

        for (int i = 0; i < _icons.Length; i++)
        {
            if (i < passiveSize)
            {
                // Passive icons get a sprite and empty text; the id is simply the array index.
                _icons[i].SetInformation(
                    calls,
                    i, passives[i].passiveIcon,
                    ""
                    );
            }
            else
            {
                // Icons past the data count are hidden. For example, with 10 icons and 7 passives,
                // icons 7 to 9 are hidden.
                _icons[i].Hide();
            }
        }

        _initialized = true;
    }


    /// <summary>
    /// Takes GlossaryPassives rather than BasePassiveAbilitySO and reads their sprite field instead
    /// of passiveIcon.
    /// </summary>
    public void TryInitializePassive(IGlossaryCalls calls, GlossaryPassives[] passives)
    {
        if (_initialized) return;

        // Bounded by both lengths, so surplus data or surplus icons are ignored, and nothing is
        // hidden.
        for (int i = 0; i < _icons.Length && i < passives.Length; i++)
        {
            _icons[i].SetInformation(calls, i, passives[i].sprite, "");
        }

        _initialized = true;
    }


    public void ForceInitializeStatus(IGlossaryCalls calls, StatusEffectInfoSO[] status)
    {
        int statusSize = status.Length;

        for (int i = 0; i < _icons.Length; i++)
        {
            if (i < statusSize)
            {
                _icons[i].SetInformation(
                    calls,
                    i, status[i].icon,
                    ""
                    );
            }
            else
            {
                _icons[i].Hide();
            }
        }

        _initialized = true;
    }


    public void TryInitializeStatus(IGlossaryCalls calls, StatusEffectInfoSO[] status)
    {
        if (_initialized) return;

        for (int i = 0; i < _icons.Length && i < status.Length; i++)
        {
            _icons[i].SetInformation(calls, i, status[i].icon, "");
        }

        _initialized = true;
    }



    public void ForceInitializeField(IGlossaryCalls calls, SlotStatusEffectInfoSO[] fields)
    {
        int fieldSize = fields.Length;

        for (int i = 0; i < _icons.Length; i++)
        {
            if (i < fieldSize)
            {
                // The third field gets id 102, which GlossaryUIHandler turns back into index 2 by
                // subtracting 100.
                _icons[i].SetInformation(
                    calls,
                    100 + i, fields[i].icon,
                    ""
                    );
            }
            else
            {
                _icons[i].Hide();
            }
        }

        _initialized = true;
    }


    public void TryInitializeField(IGlossaryCalls calls, SlotStatusEffectInfoSO[] fields)
    {
        if (_initialized) return;

        for (int i = 0; i < _icons.Length && i < fields.Length; i++)
        {
            // Uses the same 100 offset as ForceInitializeField, so ids match whichever method
            // built the panel.
            _icons[i].SetInformation(calls, 100 + i, fields[i].icon, "");
        }
        _initialized = true;
    }




    public void ForceInitializeKeyword(IGlossaryCalls calls, GlossaryKeywords[] keywords)
    {
        int keywordSize = keywords.Length;

        for (int i = 0; i < _icons.Length; i++)
        {
            if (i < keywordSize)
            {
                // Keyword icons pass a null sprite and carry the keyword text instead.
                _icons[i].SetInformation(
                    calls,
                    i, null,
                    keywords[i].keyword
                    );
            }
            else
            {
                _icons[i].Hide();
            }
        }

        _initialized = true;
    }


    public void TryInitializeKeyword(IGlossaryCalls calls, GlossaryKeywords[] keywords)
    {
        if (_initialized) return;

        for (int i = 0; i < _icons.Length && i < keywords.Length; i++)
        {
            _icons[i].SetInformation(calls, i, null, keywords[i].keyword);
        }

        _initialized = true;
    }
}
