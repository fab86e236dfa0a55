using GarnoNo;
using UnityEngine.SceneManagement;

// Loads scenes for the game; a reload rebuilds everything not kept across loads.
public class SJLoadingManager : MonoSingleton<SJLoadingManager>
{
    public void LoadScene(string sceneName)
    {
        SceneManager.LoadScene(sceneName);
    }
}
