/*
 * Exposes an inner and an outer Unity UI Selectable for the implementer.
 */
using UnityEngine.UI;

public interface IDepthUISelector
{
    // Getters //

    Selectable InnerSelectable { get; }
    Selectable OuterSelectable { get; }

}
