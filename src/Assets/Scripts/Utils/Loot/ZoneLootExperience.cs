/*
 * Turns a bundle difficulty into a random experience total, using the probability table serialized
 * for that difficulty; any other difficulty gives 0.
 */
using UnityEngine;

[System.Serializable]
public class ZoneLootExperience
{
    [Header("Experience probabilities")]
    [SerializeField]
    private ExperienceProbability[] _easyBundleExperienceProbabilities;
    [SerializeField]
    private ExperienceProbability[] _mediumBundleExperienceProbabilities;
    [SerializeField]
    private ExperienceProbability[] _hardBundleExperienceProbabilities;
    [SerializeField]
    private ExperienceProbability[] _bossBundleExperienceProbabilities;

    public int GetExperienceFromDifficulty(BundleDifficulty bundleDifficulty) {
        switch (bundleDifficulty) {
            case BundleDifficulty.Easy: return CalculateExperience(_easyBundleExperienceProbabilities);
            case BundleDifficulty.Medium: return CalculateExperience(_mediumBundleExperienceProbabilities);
            case BundleDifficulty.Hard: return CalculateExperience(_hardBundleExperienceProbabilities);
            case BundleDifficulty.Boss: return CalculateExperience(_bossBundleExperienceProbabilities);
            default: return 0;
        }
    }

    /// <summary>
    /// Used to calculate the experience based on an array of possible experience ranges with probabilities.
    /// </summary>
    private int CalculateExperience(ExperienceProbability[] probabilities) {
        int experienceResult = 0;
        int random;
        // Entries roll independently and their amounts add up, so with {50%, 10 to 20} and {100%,
        // 5 to 5} the result is 5 when the first entry fails or 15 to 25 when it passes; an empty
        // table gives 0.
        foreach (var experienceProbability in probabilities) {
            random = Random.Range(0, 100);
            if (random < experienceProbability.probability) {
                // The + 1 makes maximumAmount reachable, because integer Random.Range excludes its
                // upper bound.
                random = Random.Range(experienceProbability.minimumAmount, experienceProbability.maximumAmount + 1);
                experienceResult += random;
            }
        }

        return experienceResult;
    }
}
