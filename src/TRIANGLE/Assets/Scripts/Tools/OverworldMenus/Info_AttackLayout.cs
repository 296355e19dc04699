/*
 * Panel section for an attack: image, name, description and a row of mana cost icons, with one
 * holder per cost entry.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Info_AttackLayout : MonoBehaviour
{
    [Header("Attack Content")]
    [SerializeField] private Image _image;
    [SerializeField] private TMP_Text _name;
    [SerializeField] private TMP_Text _description;
    [SerializeField] private GameObject[] _costHolders;
    [SerializeField] private Image[] _costImages;

    public void SetInformation(Sprite attackImage, string attackName, string attackDescription, ManaColorSO[] cost)
    {
        _image.sprite = attackImage;
        _name.text = attackName;
        _description.text = attackDescription;

        // A null cost hides every cost icon.
        if (cost == null)
        {
            foreach (GameObject g in _costHolders)
                g.SetActive(false);
        }
        else
        {
            for (int i = 0; i < _costHolders.Length; i++)
            {
                // Costs beyond the holder count are not shown. _costImages is indexed in step with
                // _costHolders, so it needs at least as many entries.
                if (i < cost.Length)
                {
                    _costImages[i].sprite = cost[i].manaSprite;
                    _costHolders[i].SetActive(true);
                }
                else
                    _costHolders[i].SetActive(false);
            }
        }

        gameObject.SetActive(true);
    }

    public void HideInformation()
    {
        // Skips the work when the object, or any of its parents, is already inactive.
        if (!gameObject.activeInHierarchy)
            return;

        foreach (GameObject g in _costHolders)
            g.SetActive(false);

        gameObject.SetActive(false);
    }
}
