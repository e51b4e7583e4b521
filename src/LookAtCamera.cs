using UnityEngine;

/// <summary>
/// Keeps the object turned toward the camera around its vertical axis only.
/// </summary>
public class LookAtCamera : MonoBehaviour
{
    //Camera
    private Camera mainCamera;
    private void Start()
    {
        //Find Camera
        mainCamera = Camera.main;
    }
    /// <summary>
    /// The target point drops the camera's height, so an object standing at y = 0 turns only around
    /// its vertical axis.
    /// </summary>
    private void Update()
    {
        if (mainCamera == null)
        {
            //If you use another virtual camera
            mainCamera = GameObject.FindObjectOfType<Camera>();
        }

        //Look at Main Camera Position 
        this.transform.LookAt(mainCamera.transform.position - new Vector3(0.0f, mainCamera.transform.position.y, 0.0f));
    }

}
