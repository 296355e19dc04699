/*
 * Builds hidden copies of combat environment prefabs and their props under a locator, then lets UI
 * buttons cycle which environment and which prop is shown, and switch sets of enemy display
 * objects on or off. InitializeEnvironments must run before any cycling method, since they all
 * index _environments. In both the environment cycle and each environment's prop cycle, an index
 * of -1 means nothing is shown, and both cycles wrap through that -1 slot. Each
 * EnvironmentGymTests keeps its own prop index, so returning to an environment shows the prop it
 * had before.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds one spawned environment, its spawned props, and the prop cycle state for that environment.
/// </summary>
[System.Serializable]
public class EnvironmentGymTests {
    public GameObject environment;
    public GameObject[] props;

    /// <summary>
    /// -1 means no prop is active; valid values run from -1 to props.Length - 1.
    /// </summary>
    int propIndex = -1;

    /// <summary>
    /// Hides the current prop, advances, and shows the new one. With 3 props the index goes -1, 0,
    /// 1, 2, -1. Returns the new prop's name, or "-" for the empty slot.
    /// </summary>
    public string NextProp() {
        PropActivation(false);
        propIndex++;
        if (propIndex >= props.Length)
            propIndex = -1;

        PropActivation(true);
        return GetPropText();
    }

    /// <summary>
    /// Steps backwards through the same cycle: from -1 it drops to -2, which wraps to props.Length
    /// - 1, so with 3 props it goes -1, 2, 1, 0, -1.
    /// </summary>
    public string PreviousProp() {
        PropActivation(false);
        propIndex--;
        if (propIndex < -1)
            propIndex = props.Length - 1;

        PropActivation(true);
        return GetPropText();
    }

    /// <summary>
    /// Returns early while no prop is selected, so the -1 slot needs no object.
    /// </summary>
    public void PropActivation(bool activate) {
        if (propIndex < 0)
            return;

        props[propIndex].SetActive(activate);
    }

    public string GetPropText() {
        if(propIndex >= 0)
            return props[propIndex].name;

        return "-";
    }
}

public class CombatArtGymOperations : MonoBehaviour
{
    [Header("Environments")]
    [SerializeField] private Transform _environmentLocator;
    [SerializeField] private Text _envText;
    [SerializeField] private Text _propText;

    [Header("Enemies")]
    [SerializeField] private GameObject[] _enemySprites;
    [SerializeField] private GameObject[] _enemyGrids;
    [SerializeField] private GameObject[] _enemyTargetPanels;
    [SerializeField] private GameObject[] _enemySlotSEs;

    /// <summary>
    /// Filled by InitializeEnvironments with one entry per prefab, in the same order.
    /// </summary>
    private EnvironmentGymTests[] _environments;
    /// <summary>
    /// -1 means no environment is shown.
    /// </summary>
    private int envIndex = -1;

    public void InitializeEnvironments(CombatEnvironmentHandler[] environmentPrefabs) {
        _environments = new EnvironmentGymTests[environmentPrefabs.Length];
        for (int i = 0; i < _environments.Length; i++) {
            EnvironmentGymTests newEnv = new EnvironmentGymTests();

            CombatEnvironmentHandler originalEnv = environmentPrefabs[i];

            // The prefab is deactivated only for the Instantiate call, so the copy is created
            // inactive. The prefab's own active state is restored right after, so the prefab is
            // left as it was found.
            bool originalActive = originalEnv.gameObject.activeSelf;
            originalEnv.gameObject.SetActive(false);
            CombatEnvironmentHandler envtodup = Instantiate(originalEnv, _environmentLocator);
            environmentPrefabs[i].gameObject.SetActive(originalActive);

            newEnv.environment = envtodup.gameObject;
            
            // Props are instantiated as children of the copy and deactivated, so each one stays
            // hidden until the prop cycle reaches it.
            newEnv.props = new GameObject[envtodup.PropPrefabs.Length];
            for(int j = 0; j < envtodup.PropPrefabs.Length; j++) {
                newEnv.props[j] = Instantiate(envtodup.PropPrefabs[j], newEnv.environment.transform);
                newEnv.props[j].SetActive(false);
            }

            // Destroy on a component removes only the CombatEnvironmentHandler from the copy; its
            // GameObject stays on as newEnv.environment.
            Destroy(envtodup);

            _environments[i] = newEnv;
        }
    }

    /// <summary>
    /// Hides the current environment, advances, and shows the new one. With 2 environments the
    /// index goes -1, 0, 1, -1. The environment and prop labels are refreshed afterwards.
    /// </summary>
    public void OnNextEnv() {
        EnvActivation(false);

        envIndex++;
        if (envIndex >= _environments.Length)
            envIndex = -1;

        EnvActivation(true);
        SetEnvText();
    }

    /// <summary>
    /// Mirrors OnNextEnv: from -1 the index drops to -2 and wraps to the last environment.
    /// </summary>
    public void OnPreviousEnv() {
        EnvActivation(false);

        envIndex--;
        if (envIndex < -1)
            envIndex = _environments.Length - 1;

        EnvActivation(true);
        SetEnvText();
    }

    /// <summary>
    /// Ignored while no environment is selected, because envIndex -1 cannot index _environments.
    /// </summary>
    public void OnNextProp() {
        if (envIndex == -1)
            return;

        _propText.text = _environments[envIndex].NextProp();
    }

    public void OnPreviousProp() {
        if (envIndex == -1)
            return;

        _propText.text = _environments[envIndex].PreviousProp();
    }

    public void EnvActivation(bool activate) {
        if (envIndex < 0)
            return;

        _environments[envIndex].environment.SetActive(activate);
    }

    /// <summary>
    /// Shows the current environment's name and that environment's current prop name, or "-" for
    /// both when no environment is selected.
    /// </summary>
    private void SetEnvText() {
        string text = "-";
        string otherText = "-";

        if (envIndex >= 0) {
            text = _environments[envIndex].environment.name;
            otherText = _environments[envIndex].GetPropText();
        }

        _envText.text = text;
        _propText.text = otherText;
    }

    /// <summary>
    /// Each object is flipped on its own. Because activeInHierarchy is read, an object whose parent
    /// is inactive counts as off and is switched on.
    /// </summary>
    public void OnEnemySprite() {
        foreach(GameObject spriteHolder in _enemySprites) {
            spriteHolder.SetActive(!spriteHolder.activeInHierarchy);
        }
    }

    /// <summary>
    /// Same per-object flip as OnEnemySprite, applied to the grid objects.
    /// </summary>
    public void OnEnemyGrid() {
        foreach (GameObject spriteHolder in _enemyGrids) {
            spriteHolder.SetActive(!spriteHolder.activeInHierarchy);
        }
    }

    public void OnEnemyTargetPanel() {
        foreach (GameObject panelHolder in _enemyTargetPanels) {
            panelHolder.SetActive(!panelHolder.activeInHierarchy);
        }
    }

    public void OnEnemySlotSE() {
        foreach (GameObject se in _enemySlotSEs) {
            se.SetActive(!se.activeInHierarchy);
        }
    }
}
