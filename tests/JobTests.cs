using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, through the scripts on the stand-in engine.
/// </summary>
public class JobTests
{
    [Fact]
    public void MenuAndGuideButtonsLoadTheirScenes()
    {
        Engine.AddScene("MainMenu", () => new GameObject("Menu").AddComponent<MainMenuScript>());
        Engine.AddScene("Guide", () => new GameObject("Guide").AddComponent<CloseGuideScript>());
        Engine.AddScene("Game", () => new GameObject("Level"));
        SceneManager.LoadScene("MainMenu");
        Engine.Frame();

        Object.FindObjectsOfType<MainMenuScript>()[0].OnGameButtonClick();
        Engine.Frame();
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        SceneManager.LoadScene("MainMenu");
        Engine.Frame();
        Object.FindObjectsOfType<MainMenuScript>()[0].OnGuideButtonClick();
        Engine.Frame();
        Assert.Equal("Guide", SceneManager.GetActiveScene().name);
        Object.FindObjectsOfType<CloseGuideScript>()[0].OnCloseButtonClick();
        Engine.Frame();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }
}
