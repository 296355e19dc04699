/*
 * Shows one character portrait with an optional rank-up marker, or a placeholder when there is no
 * character. SetInformation and HideInformation each set all three objects, so the result never
 * depends on earlier calls.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankUpCharacterUILayout : MonoBehaviour
{
    [Header("Character Image")]
    [SerializeField]
    private Image _image;

    [SerializeField]
    private GameObject _noCharacterimage;

    [Header("Rank Image Holder")]
    [SerializeField]
    private GameObject _rankUpImageHolder;

    public void SetInformation(IMinimalCharacterInfo data, bool canRankUp)
    {
        _image.sprite = data.Character.characterSprite;
        _noCharacterimage.SetActive(false);

        _image.gameObject.SetActive(true);

        // The marker follows canRankUp every time.
        _rankUpImageHolder.SetActive(canRankUp);
    }

    public void HideInformation()
    {
        _image.gameObject.SetActive(false);
        _rankUpImageHolder.SetActive(false);
        _noCharacterimage.SetActive(true);
    }
}
