/*
 * Keeps an enemy's UI panel, with its health bar, status effects and target intents, tied to a
 * field entity it instantiates from the enemy template. The panel is kept at the entity's UI
 * anchor, including while the entity moves.
 */
using DG.Tweening;
using UnityEngine;

public class EnemyInfoLayout : MonoBehaviour
{
    [Header("Holders")]
    [SerializeField] private RectTransform _uiHolder;

    [Header("Health")]
    [SerializeField] private CombatHealthBarLayout _health;

    [Header("Status Effects")]
    [SerializeField] private UnitEffectListLayout _statusListLayout;

    [Header("Targeting")]
    [SerializeField] private TargetIntentListLayout _targetLayout;

    public EnemyInFieldLayout FieldEntity { get; set; }
    public Vector3 FieldPosition => FieldEntity.Position;

    public void InitializeEnemy(Vector3 location3D, EnemyCombatUIInfo enemInfo)
    {
        // FieldEntity must be set before UpdateStatusListLayout runs, because that method reads
        // FieldEntity.EnemyID.
        FieldEntity = Instantiate(enemInfo.EnemyBase.enemyTemplate); FieldEntity.Initialization(enemInfo.ID, location3D);

        UpdateUILocation();
        _uiHolder.gameObject.SetActive(true);

        UpdateHealthLayout(enemInfo.HealthColor, enemInfo.CurrentHealth, enemInfo.MaxHealth, enemInfo.HealthBarSpriteType);
        UpdateStatusListLayout(enemInfo.StatusEffectsSpriteArray, enemInfo.StatusEffectTextArray);
    }

    public void FinalizeEnemy()
    {
        // FieldEntity still refers to the destroyed entity afterwards, so calls through it need
        // InitializeEnemy first.
        FieldEntity.FinalizeEnemyField();
        _uiHolder.gameObject.SetActive(false);
    }

    public void TransformEnemy(EnemyCombatUIInfo enemInfo)
    {
        // The position is read before the old entity is destroyed, so the new template appears
        // where the old one stood; the status list is left as it was.
        Vector3 currentPosition = FieldEntity.Position;

        FieldEntity.FinalizeEnemyField(); FieldEntity = Instantiate(enemInfo.EnemyBase.enemyTemplate); FieldEntity.Initialization(enemInfo.ID, currentPosition);

        UpdateUILocation();

        UpdateHealthLayout(enemInfo.HealthColor, enemInfo.CurrentHealth, enemInfo.MaxHealth, enemInfo.HealthBarSpriteType);
    }

    public void MoveEnemy(Vector3 location3D)
    {
        var tween = FieldEntity.MoveToLocation(location3D);

        // The panel follows every tween step and is placed once more on completion, so it lands on
        // the final anchor.
        tween.OnUpdate(() => UpdateUILocation());

        tween.OnComplete(
            () =>
            {
                UpdateUILocation();
            });
    }

    private void UpdateUILocation()
    {
        Vector3 UILoc = FieldEntity.UI3DLocation;
        _uiHolder.transform.position = UILoc;
    }

    public void UpdateHealthLayout(ManaColorSO health, int current, int max, HealthBarType barType)
    {
        _health.SetInformation(health, current, max, barType);
    }

    public void UpdateStatusListLayout(Sprite[] icons, string[] texts)
    {
        _statusListLayout.SetInformation(FieldEntity.EnemyID, icons, texts, false);
    }

    public void ShowTarget(Sprite[] icons, Color[] colors)
    {
        // Repeated calls before HideTarget add more intents, and HideTarget hides and clears them.
        _targetLayout.AddInformation(icons, colors); _targetLayout.SetActivation(true);
    }
    public void HideTarget()
    {
        _targetLayout.SetActivation(false); _targetLayout.ClearUsedIntents();
    }
}
