using GarnoNo;
using UnityEngine.SceneManagement;

/// <summary>
/// Loads scenes for the game; a reload rebuilds everything not kept across loads.
/// </summary>
public class SJLoadingManager : MonoSingleton<SJLoadingManager>
{
    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
