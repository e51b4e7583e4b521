/*
 * At Start, moves the camera (this object's own Camera, else Camera.main) to a fixed point and
 * sets its rotation, but only once a position component has also been found.
 */
using UnityEngine;

public class SetCamPos : MonoBehaviour
{
    //Current Camera
    private Camera cam;
    //Position Script
    public position pos;
    //Camera Rotation
    public float angle = 15.0f;
    private void Start()
    {
        //Camera Detect
        cam = GetComponent<Camera>();

        //null
        if(cam == null)
        {
            cam = Camera.main;
        }

        //Find GameObject Name
        if(pos == null)
        {
            pos = GameObject.Find("turnplate").GetComponent<position>();
        }

        if(cam && pos)
        {
            //Original distance 3.0
            cam.transform.position = new Vector3(0.0f, 0.8f, 3.0f);

            //Rotation
            Quaternion quaternion = new Quaternion();
            // A yaw of 180 turns the camera at z = 3 back toward the origin, and a positive X
            // angle such as the default 15 tilts it downward.
            quaternion.eulerAngles = new Vector3(angle, 180.0f, 0.0f);
            cam.transform.rotation = quaternion;
        }
    }
}
