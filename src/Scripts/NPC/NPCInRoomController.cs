/*
 * Exposes an NPC's sprite renderers plus a collider size and offset set in the inspector, and
 * draws that box as a red wire gizmo in the editor.
 */
using UnityEngine;

public class NPCInRoomController : MonoBehaviour
{
    [SerializeField] private SpriteRenderer[] _renderers;
    [SerializeField] private Vector2 _colliderSize = Vector2.one;
    [SerializeField] private Vector2 _colliderOffset = Vector2.zero;

    public SpriteRenderer[] Renderers => _renderers;
    public Vector2 ColliderSize => _colliderSize;
    public Vector2 ColliderOffset => _colliderOffset;

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;
        // The offset is added to the world position without applying rotation or scale.
        var offsetPosition = ((Vector3)_colliderOffset);
        var sizes = ((Vector3)_colliderSize);
        Gizmos.DrawWireCube(transform.position + offsetPosition, sizes);
    }

}
