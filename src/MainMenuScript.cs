/*
 * Button handlers that load either the game scene or the guide scene by name.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuScript : MonoBehaviour
{
    public void OnGameButtonClick()
    {
        SceneManager.LoadScene("Game");
    }

    public void OnGuideButtonClick()
    {
        SceneManager.LoadScene("Guide");
    }
}
