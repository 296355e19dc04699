/*
 * Dresses a combat scene in two passes when it starts. First, fixed props take a random look on
 * renderers already placed. Then each spawn group puts a random number of propTemplate copies on
 * distinct child locations, each styled by a random prop from its list.
 */
using System.Collections.Generic;
using UnityEngine;
using Tools;

public class CombatEnvironmentGenerator : MonoBehaviour
{
    public SpriteRenderer propTemplate;
    public CombatEnvironmentSpawnPropInfo[] spawnableProps;
    public CombatEnvironmentSetUpPropInfo[] setUpProps;

    private void Start()
    {
        foreach (CombatEnvironmentSetUpPropInfo info in setUpProps)
        {
            foreach(SpriteRenderer renderer in info.propInstance)
            {
                info.prop.SetUpProp(renderer);
                renderer.gameObject.SetActive(true);
            }
        }

        foreach(CombatEnvironmentSpawnPropInfo info in spawnableProps)
        {
            List<Transform> locations = new List<Transform>();

            // Iterating a Transform yields its direct children, which serve as candidate spots.
            foreach(Transform loc in info.locationsParent)
            {
                locations.Add(loc);
            }

            // The int Range excludes its upper bound, so +1 makes maxAmount reachable: min 2 and
            // max 4 give 2, 3 or 4.
            int spawnAmounts = UnityEngine.Random.Range(info.minAmount, info.maxAmount + 1);

            // Removing each used spot keeps two props off one location; with 3 spots and 4 rolled,
            // only 3 spawn.
            for(int i = 0; i < spawnAmounts && locations.Count > 0; i++)
            {
                int locIndex = UnityEngine.Random.Range(0, locations.Count);
                Transform loc = locations[locIndex];

                locations.RemoveAt(locIndex);

                SpriteRenderer renderer = Instantiate(propTemplate, loc);

                int propIndex = UnityEngine.Random.Range(0, info.possibleProps.Length);

                info.possibleProps[propIndex].SetUpProp(renderer);

                renderer.gameObject.SetActive(true);
            }
        }
    }
}

[System.Serializable]
public class CombatEnvironmentSpawnPropInfo
{
    public Transform locationsParent;
    public CombatEnvironmentProp[] possibleProps;
    public int minAmount;
    public int maxAmount;
}

[System.Serializable]
public class CombatEnvironmentSetUpPropInfo
{
    public SpriteRenderer[] propInstance;
    public CombatEnvironmentProp prop;
}
