/*
 * Holds the sprites currently placed on one rotating prop line.
 */
using System.Collections.Generic;
using UnityEngine;

public class OverworldPropLineHandler : MonoBehaviour
{
    public List<SpriteRenderer> InUseRenderers { get; set; }
}
