using UnityEngine;

/// <summary>
/// Loads an asset from Resources by its path; null when there is none, as Resources.Load gives.
/// </summary>
public static class ResourcesLoader
{
    public static Object loadResources(string path)
    {
        return Resources.Load(path);
    }
}
