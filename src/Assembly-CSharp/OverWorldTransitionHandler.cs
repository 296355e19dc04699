// Travel between two rooms of the first overworld ("OW_Scene"): the environment scrolls, the old room (with its
// clouds) slides out and the new room slides in, forwards or backwards, while the mini map follows the party.
using System.Collections;
using UnityEngine;

public class OverWorldTransitionHandler : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Transform _roomAnchor;
    [SerializeField] private Transform[] _clouds = new Transform[0];

    [Header("Move Data")]
    [SerializeField] private float _moveTime = 1.5f;
    [SerializeField] private float _roomDistance = 20f;
    [SerializeField] private float _environmentDistance = 10f;

    public IEnumerator MoveWorld(bool inFoward, BaseRoomHandler oldRoom, BaseRoomHandler newRoom,
        MiniMapManager miniMap, Transform movingEnvironment, int[] oldCloudsIndex)
    {
        // Going forwards the world moves to the left, backwards to the right
        float direction = inFoward ? -1f : 1f;
        Vector3 anchor = _roomAnchor != null ? _roomAnchor.position : Vector3.zero;
        Vector3 roomOffset = Vector3.right * (_roomDistance * direction);

        Transform oldTransform = oldRoom != null ? oldRoom.transform : null;
        Transform newTransform = newRoom != null ? newRoom.transform : null;

        if (newTransform != null)
        {
            newTransform.position = anchor - roomOffset;
            newRoom.ShowRoom();
        }

        Vector3 environmentStart = movingEnvironment != null ? movingEnvironment.localPosition : Vector3.zero;
        Vector3 environmentOffset = Vector3.right * (_environmentDistance * direction);

        Transform[] oldClouds = GetClouds(oldCloudsIndex);
        Vector3[] cloudsStart = new Vector3[oldClouds.Length];
        for (int i = 0; i < oldClouds.Length; i++) cloudsStart[i] = oldClouds[i].position;

        float time = 0f;
        while (time < _moveTime)
        {
            time += Time.deltaTime;
            float t = Mathf.Clamp(time / _moveTime, 0f, 1f);
            t = t * t * (3f - 2f * t);

            if (movingEnvironment != null) movingEnvironment.localPosition = environmentStart + environmentOffset * t;
            if (oldTransform != null) oldTransform.position = anchor + roomOffset * t;
            if (newTransform != null) newTransform.position = anchor - roomOffset * (1f - t);
            for (int i = 0; i < oldClouds.Length; i++) oldClouds[i].position = cloudsStart[i] + roomOffset * t;

            if (miniMap != null) miniMap.TrySnapMapToCharacterWithSpeed();

            yield return null;
        }

        // The old room leaves the view; its clouds come back over the new one
        if (oldRoom != null && oldRoom != newRoom) oldRoom.HideRoom();
        for (int i = 0; i < oldClouds.Length; i++) oldClouds[i].position = cloudsStart[i];
    }

    private Transform[] GetClouds(int[] cloudsIndex)
    {
        if (cloudsIndex == null) return new Transform[0];

        System.Collections.Generic.List<Transform> clouds = new System.Collections.Generic.List<Transform>();
        foreach (int index in cloudsIndex)
        {
            if (index >= 0 && index < _clouds.Length && _clouds[index] != null && !clouds.Contains(_clouds[index]))
            {
                clouds.Add(_clouds[index]);
            }
        }
        return clouds.ToArray();
    }
}
