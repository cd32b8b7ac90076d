/*
 * Returns to the main menu scene when the guide's close button is clicked.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CloseGuideScript : MonoBehaviour
{
    public void OnCloseButtonClick()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
