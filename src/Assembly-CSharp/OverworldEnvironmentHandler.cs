// A zone's overworld environment (first overworld, "OW_Scene"): the part of it that scrolls when the party travels.
using UnityEngine;

public class OverworldEnvironmentHandler : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private Transform _movingEnvironment;

    public Transform MovingEnvironment => _movingEnvironment != null ? _movingEnvironment : transform;
}
