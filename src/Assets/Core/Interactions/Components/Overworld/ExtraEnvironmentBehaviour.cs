// Extra parts of an environment (overworld or combat) that show only when the game's saved state says so:
// the objects tied to a game bool variable are turned on or off when the environment is set up.
using UnityEngine;

public class ExtraEnvironmentBehaviour : MonoBehaviour
{
    [Header("Game Check")]
    [SerializeField] private string _boolVariableName = "";

    [Header("Objects")]
    [SerializeField] private GameObject[] _enabledWhenTrue = new GameObject[0];
    [SerializeField] private GameObject[] _enabledWhenFalse = new GameObject[0];

    public void SetUpExtraEnvironment(IGameCheckData gameCheckDB)
    {
        bool state = gameCheckDB != null && _boolVariableName != "" && gameCheckDB.GetBoolData(_boolVariableName);

        foreach (GameObject obj in _enabledWhenTrue)
        {
            if (obj != null) obj.SetActive(state);
        }

        foreach (GameObject obj in _enabledWhenFalse)
        {
            if (obj != null) obj.SetActive(!state);
        }
    }
}
