/*
 * Controls one ability option in character selection: the text color marks whether it is selected,
 * and the holder shows or hides the whole option.
 */
using TMPro;
using UnityEngine;

public class AbilityOptionUILayout : MonoBehaviour {
    [Header("References")]
    [SerializeField] private GameObject _holder = null;
    [SerializeField] private TMP_Text _optionSelection = null;

    [SerializeField] private Color _selectedColor = Color.white, _unselectedColor = Color.black;

    public void OptionSelection(bool enable) {
        _optionSelection.color = enable ? _selectedColor : _unselectedColor;
    }

    public void Activation(bool enable) {
        _holder.SetActive(enable);
    }
}
