/// <summary>
/// Helper class that contains methods to perform quick checks
/// </summary>
public static class Helpers
{
    /// <summary>
    /// Populates the value of an array
    /// </summary>
    /// <typeparam name="T">Type of the array</typeparam>
    /// <param name="arr">Array to fill</param>
    /// <param name="value">Value to populate tho the array</param>
    public static T[] Populate<T>(this T[] arr, T value)
    {
        // Fills in place and returns the same array for chaining. An empty array is returned
        // unchanged; a null array throws.
        for (int i = 0; i < arr.Length; i++)
        {
            arr[i] = value;
        }
        return arr;
    }
}
