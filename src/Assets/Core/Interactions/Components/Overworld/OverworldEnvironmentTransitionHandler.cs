/*
 * Rotates a ground transform about a fixed axis to carry the current room away and bring a
 * pre-placed next room into view, while joining character tweens and recycling rings of decorative
 * sprites. Rooms and characters are aligned first. PrepareNewProps builds the prop lines, and
 * MoveWorld then drives a DOTween sequence whose update callback checks every line's angle. A line
 * that reaches the lower angle limit is emptied into a shared idle pool and refilled at the far
 * end, so sprites and lines are reused rather than recreated on each move.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OverworldEnvironmentTransitionHandler : MonoBehaviour
{
    // World Data
    [Header("World Data")]
    [SerializeField] private Transform _worldGround;
    /// <summary>
    /// Degrees added to the ground's rotation about _worldRotation on each move. With the defaults,
    /// this -25 cancels the next room's +25 offset, so that room ends at the ground center.
    /// </summary>
    [SerializeField] private float _moveAngle = -25f;
    [SerializeField] private float _moveTime = 5f;
    [SerializeField] private AnimationCurve _speedCurve;
    [SerializeField] private Vector3 _groundCenterPosition = Vector3.zero;
    [SerializeField] private float _groundVerticalOffset = -.05f;
    [SerializeField] private Vector3 _worldRotation = Vector3.right;
    [SerializeField] private Vector3 _worldUp = Vector3.up;

    // Character and Room Data
    [Header("Character and Room Positioning Data")]
    [SerializeField] private float _height = 100f;
    [SerializeField] private float _characterOffsetAngle = -3f;
    [SerializeField] private float _roomAngle = 25f;

    // Extra Data
    [Header("Extra Data")]
    [SerializeField] private ExtraEnvironmentBehaviour _extraBehaviour;

    // Prop Data
    [Header("Prop Data")]
    [SerializeField] private Transform _propLocator;
    [SerializeField] private OverworldPropLineHandler _propLineTemplate;
    [SerializeField] private SpriteRenderer _propTemplate;
    [SerializeField] private Sprite[] _selectableProps;
    [SerializeField] private bool _useCustomFlip;
    [SerializeField] private bool _leftCustomFlipX;
    [SerializeField] private bool _rightCustomFlipX = true;
    /// <summary>
    /// Inner edges of the prop slots: left slots extend from x toward lower values, and right slots
    /// extend from y toward higher values.
    /// </summary>
    [SerializeField] private Vector2 _internalLimits = Vector2.one;
    /// <summary>
    /// x is the angle a recycled line is wrapped toward. y is the lower angle at which a line is
    /// recycled, and also where the first line starts.
    /// </summary>
    [SerializeField] private Vector2 _angleLimits = Vector2.one;
    [SerializeField][Range(0, 1)] private float _propSideOffset = .5f;
    [SerializeField][Range(0, 1)] private float _propAngleOffset = .5f;
    [SerializeField] private float _propWidth = 7f;
    [SerializeField] private float _propLineAngle = 7f;
    [SerializeField] private int _propSideCount = 5;
    /// <summary>
    /// Chance that a prop is placed, rolled once for the left side and once for the right side of
    /// each slot.
    /// </summary>
    [SerializeField][Range(0, 1)] private float _propSpawnChance = .25f;

    /// <summary>
    /// Pool of deactivated sprite renderers, filled by ClearPropLine and drained from the front by
    /// GetIdleProp.
    /// </summary>
    private List<SpriteRenderer> _idleProps = new List<SpriteRenderer>();
    /// <summary>
    /// Every line built by PrepareNewProps; CheckUpOnPropLines scans this list on each tween
    /// update.
    /// </summary>
    private List<OverworldPropLineHandler> _propLines = new List<OverworldPropLineHandler>();

    private OverworldCharactersManager CharacterVisuals { get; set; }
    public float WorldMoveTime { get => _moveTime; }

    public void InitializeExtraData(IGameCheckData gameCheckDB)
    {
        _extraBehaviour?.SetUpExtraEnvironment(gameCheckDB);
    }

    public void SetCharacterManagerPosition(OverworldCharactersManager visuals)
    {
        CharacterVisuals = visuals;

        CharacterVisuals.AlignToWorldPosition(_worldGround, _characterOffsetAngle, _height);
    }

    public void SetCurrenRoomPosition(Transform room)
    {
        room.SetParent(_worldGround);
        room.position = _groundCenterPosition + _worldUp * _groundVerticalOffset;
    }

    public void SetNextRoomPosition(Transform room)
    {
        room.SetParent(_worldGround);
        room.position = _groundCenterPosition + _worldUp * _groundVerticalOffset;

        // Offsets the next room along the ground's curve by _roomAngle, pivoting on the ground's
        // own position.
        room.RotateAround(_worldGround.position, _worldRotation, _roomAngle);

        // Points the room's up away from the ground pivot so it stands upright on the curved
        // surface after the rotation.
        room.up = (room.position - _worldGround.position).normalized;
    }

    public IEnumerator MoveWorld()
    {
        var angle = _worldRotation * _moveAngle;

        Sequence sequence = DOTween.Sequence();

        // WorldAxisAdd adds the angle to the current rotation, so each call advances the ground a
        // further step instead of setting an absolute rotation.
        var tweener = _worldGround.DORotate(angle, _moveTime, RotateMode.WorldAxisAdd);

        sequence.Append(tweener);

        if(CharacterVisuals != null)
        {
            // Characters receive the negated angle, so their tweens turn against the ground's
            // rotation.
            var characterAngle = -angle;
            var characterMoveTween = CharacterVisuals.GenerateMovingTween(characterAngle, _moveTime);
            var characterStaticTween = CharacterVisuals.GenerateStaticTween(characterAngle, _moveTime);

            sequence.Join(characterMoveTween);
            sequence.Join(characterStaticTween);
        }

        // The curve eases the whole sequence, including the joined character tweens.
        // CheckUpOnPropLines runs on every sequence update for the full move.
        sequence.SetEase(_speedCurve);
        sequence.OnUpdate(CheckUpOnPropLines);

        // Only the ground tween's completion is awaited, so the caller resumes when the rotation
        // ends.
        yield return tweener.WaitForCompletion();
    }

    private void CheckUpOnPropLines()
    {
        if (_selectableProps == null || _selectableProps.Length == 0)
            return;

        float angle;
        float sideOffset = _propSideOffset * _propWidth;
        float angleOffset = _propAngleOffset * _propLineAngle;

        foreach (var propLine in _propLines)
        {
            // Signed angle of the line's up around the rotation axis, measured from _worldUp.
            angle = AngleToWorld(propLine.transform.up);

            if (angle <= _angleLimits.y)
            {
                // A line at or below the lower limit is shifted by the band width. For example,
                // with limits (25, -25), a line at -26 gives -26 + 50 = 24, which places it back
                // near the top.
                angle += _angleLimits.x - _angleLimits.y;

                ClearPropLine(propLine);
                PreparePropLine(propLine, angle, sideOffset, angleOffset);
            }
        }
    }

    private float AngleToWorld(Vector3 direction)
    {
        return Vector3.SignedAngle(_worldUp, direction, _worldRotation);
    }

    public void PrepareNewProps()
    {
        if (_selectableProps == null || _selectableProps.Length == 0)
            return;

        // Enough lines to cover the band: limits (25, -25) with 7 degree spacing give ceil(50 / 7)
        // = 8 lines.
        int lineCount = Mathf.CeilToInt(Mathf.Abs(_angleLimits.x - _angleLimits.y) / _propLineAngle);
        float angle;
        float sideOffset = _propSideOffset * _propWidth;
        float angleOffset = _propAngleOffset * _propLineAngle;

        for (int i = 0; i < lineCount; i++)
        {
            // Lines start at the lower limit and step upward, giving -25, -18, ..., 24 for the
            // example above.
            angle = _angleLimits.y + _propLineAngle * i;

            var handler = GenerateLinePropHandler();

            PreparePropLine(handler, angle, sideOffset, angleOffset);

            _propLines.Add(handler);
        }
    }

    private void ClearPropLine(OverworldPropLineHandler lineHandler)
    {
        // Resets the line to an unrotated pose at the ground center, so PreparePropLine rotates it
        // from scratch to the new angle.
        lineHandler.transform.position = _groundCenterPosition;
        lineHandler.transform.rotation = Quaternion.identity;

        // Sprites go back to the pool deactivated with their local tilt cleared, ready for reuse
        // on any line.
        foreach (var renderer in lineHandler.InUseRenderers)
        {
            renderer.gameObject.SetActive(false);
            renderer.transform.localRotation = Quaternion.identity;

            _idleProps.Add(renderer);
        }
    }

    private void PreparePropLine(OverworldPropLineHandler lineHandler, float angle, float sideOffset, float angleOffset)
    {
        var line = lineHandler.transform;

        var inUseRenderers = new List<SpriteRenderer>();

        // A fresh list replaces the previous one, whose sprites ClearPropLine has already returned
        // to the pool.
        lineHandler.InUseRenderers = inUseRenderers;

        SpriteRenderer prop;
        Transform propTransform;

        float sideAmount;
        float localAngle;

        Vector3 upDirection;

        // Each slot rolls independently for a left and a right prop, so a line holds between zero
        // and twice _propSideCount sprites.
        for (int i = 0; i < _propSideCount; i++)
        {
            if(Random.Range(0f,1f) <= _propSpawnChance)
            {
                prop = GetIdleProp(line);

                propTransform = prop.transform;

                prop.sprite = _selectableProps[Random.Range(0, _selectableProps.Length)];

                if(_useCustomFlip)
                {
                    prop.flipX = _leftCustomFlipX;
                }
                else
                {
                    prop.flipX = Random.Range(0, 2) > 0;
                }

                // Slot centers move outward from the left inner edge. With x = -5 and width 7,
                // slot 0 centers at -8.5 and slot 1 at -15.5. A random shift of up to
                // ±_propSideOffset * _propWidth (±3.5 with the defaults) is then added.
                sideAmount = _internalLimits.x - _propWidth * i - _propWidth * 0.5f;
                sideAmount += Random.Range(-sideOffset, sideOffset);

                localAngle = Random.Range(-angleOffset, angleOffset);

                // The position is set in world space, using the rotation axis as the sideways
                // direction and _worldUp for the vertical offset.
                propTransform.position = _worldRotation * sideAmount + _worldUp * _groundVerticalOffset;

                // Tilts the prop slightly along the curve around the locator, by a random angle
                // within ±_propAngleOffset * _propLineAngle.
                propTransform.RotateAround(_propLocator.position, _worldRotation, localAngle);

                upDirection = propTransform.position - _propLocator.position;
                // Dropping x keeps the up vector in the plane of rotation, so the prop points
                // radially out from the locator without leaning sideways.
                upDirection.x = 0;

                propTransform.up = upDirection.normalized;

                prop.gameObject.SetActive(true);

                inUseRenderers.Add(prop);
            }

            if (Random.Range(0f, 1f) <= _propSpawnChance)
            {
                prop = GetIdleProp(line);

                propTransform = prop.transform;

                prop.sprite = _selectableProps[Random.Range(0, _selectableProps.Length)];

                if (_useCustomFlip)
                {
                    prop.flipX = _rightCustomFlipX;
                }
                else
                {
                    prop.flipX = Random.Range(0, 2) > 0;
                }

                // Mirror of the left side: right slots start from the right inner edge and move to
                // higher values, for example 8.5 and 15.5 for y = 5.
                sideAmount = _internalLimits.y + _propWidth * i + _propWidth * 0.5f;
                sideAmount += Random.Range(-sideOffset, sideOffset);

                localAngle = Random.Range(-angleOffset, angleOffset);

                propTransform.position = _worldRotation * sideAmount + _worldUp * _groundVerticalOffset;

                propTransform.RotateAround(_propLocator.position, _worldRotation, localAngle);

                upDirection = propTransform.position - _propLocator.position;
                upDirection.x = 0;

                propTransform.up = upDirection.normalized;

                prop.gameObject.SetActive(true);

                inUseRenderers.Add(prop);
            }
        }

        // The whole line, with its child props, is swung around the locator to the target angle,
        // and its up is then aligned radially.
        line.RotateAround(_propLocator.position, _worldRotation, angle);

        line.up = (line.position - _propLocator.position).normalized;
    }

    private OverworldPropLineHandler GenerateLinePropHandler()
    {
        var handler = Instantiate(_propLineTemplate);

        handler.transform.SetParent(_propLocator);
        handler.transform.position = _groundCenterPosition;
        handler.gameObject.SetActive(true);

        return handler;
    }

    private SpriteRenderer GetIdleProp(Transform propLine)
    {
        SpriteRenderer idleProp;

        // Reuses the oldest pooled sprite when one exists; otherwise a new copy of the template is
        // created.
        if (_idleProps.Count > 0)
        {
            idleProp = _idleProps[0];

            _idleProps.RemoveAt(0);
        }
        else
        {
            idleProp = Instantiate(_propTemplate);
        }

        // Parenting to the line makes the sprite follow the line's later rotation and recycling.
        idleProp.transform.SetParent(propLine);

        return idleProp;
    }

    // DEBUG
    private void OnDrawGizmos()
    {
        Gizmos.color = Color.red;

        // Red boxes span each slot's width along x and the line spacing along z. Green boxes are
        // sized by the side and angle jitter amounts.
        Vector3 size = new Vector3(_propWidth, 2, _propLineAngle);
        Vector3 allowedRect = new Vector3(_propSideOffset * _propWidth, 1f, _propAngleOffset * _propLineAngle);
        Vector3 cubePosition = _groundCenterPosition;

        for (int i = 0; i < _propSideCount; i++)
        {
            // Uses the same slot-center formula as PreparePropLine, drawn at the ground center
            // without any line rotation.
            cubePosition.x = _internalLimits.x - _propWidth * i - _propWidth * 0.5f;

            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(cubePosition, size);

            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(cubePosition, allowedRect);

            cubePosition.x = _internalLimits.y + _propWidth * i + _propWidth * 0.5f;

            Gizmos.color = Color.red;
            Gizmos.DrawWireCube(cubePosition, size);

            Gizmos.color = Color.green;
            Gizmos.DrawWireCube(cubePosition, allowedRect);
        }
    }
}
