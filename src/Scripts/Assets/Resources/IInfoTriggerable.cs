/*
 * Pointer enter and exit target that names which overworld extra-info panel to show and which to
 * hide.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public interface IExtraInfoTriggerable : IPointerEnterHandler, IPointerExitHandler
{
    OverworldExtraInfoType ShowExtraInfoType { get; }
    OverworldHideExtraInfoType HideExtraInfoType { get; }
}
