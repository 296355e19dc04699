// The extra panel of an achievement in the unlocks menu: for the boss slap achievement it shows which bosses
// have been slapped (from the saved game's killed enemies data).
using UnityEngine;
using UnityEngine.UI;

public class AchievementExtraInfoUIHandler : MonoBehaviour
{
    [Header("Boss Slap")]
    [SerializeField] private GameObject _bossSlapHolder;
    [EnemyRef]
    [SerializeField] private string[] _bossEntities = new string[0];
    [SerializeField] private Image[] _bossIcons = new Image[0];
    [SerializeField] private Color _slappedColor = Color.white;
    [SerializeField] private Color _notSlappedColor = new Color(1f, 1f, 1f, 0.3f);

    /// <summary>
    /// Populates the extra information from the saved game
    /// </summary>
    public void PopulateInformation(IGameCheckData game)
    {
        for (int i = 0; i < _bossIcons.Length; i++)
        {
            bool slapped = false;
            if (game != null && i < _bossEntities.Length)
            {
                EnemyKilledSaveData data = game.GetEnemyKilledData(_bossEntities[i]);
                slapped = data != null && data.slapped;
            }

            _bossIcons[i].color = slapped ? _slappedColor : _notSlappedColor;
        }

        HideInformation();
    }

    /// <summary>
    /// Opens the extra panel of the achievement, if it has one
    /// </summary>
    public void TryOpenAchievementExtraMenu(AchievementExtraDataInfoType type)
    {
        if (_bossSlapHolder != null) _bossSlapHolder.SetActive(type == AchievementExtraDataInfoType.BossSlap);
    }

    public void HideInformation()
    {
        if (_bossSlapHolder != null) _bossSlapHolder.SetActive(false);
    }
}
