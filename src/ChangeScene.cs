/*
 * Loads scenes by build index: 1 for the AR scene, 0 for the main scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeScene : MonoBehaviour {

	public void ChangeToArScene()
    {
        SceneManager.LoadScene(1);     
    }

    public void ChangeToMainScene()
    {
        SceneManager.LoadScene(0);
    }

}
