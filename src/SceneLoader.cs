/*
 * Loads a scene by name.
 */
using UnityEngine.SceneManagement;

public class SceneLoader
{
    public static void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
