/*
 * Loads a scene by path or name, replacing the scenes loaded now.
 */
using UnityEngine.SceneManagement;

public static class AssetBundleUtil
{
    public static void LoadScene(string scenePath)
    {
        SceneManager.LoadScene(scenePath);
    }
}
