/*
 * Waits two seconds, then loads build scene 1 asynchronously.
 */
using UnityEngine;

public class LySplash : MonoBehaviour
{
    private void Start()
    {
        Invoke("JumpScene", 2);
    }

    private void JumpScene()
    {
        UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(1);
    }
}
