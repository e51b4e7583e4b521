using UnityEngine;

/// <summary>
/// Spins the ring with one-finger horizontal drags. After release it coasts, then eases onto the
/// nearest item angle.
/// </summary>
public class rotate : MonoBehaviour
{
    //position Script
    private position pos;

    //Touch Control
    private bool control = false;

    //Last Speed
    /// <summary>
    /// 鏈€鍚庡げ閫?
    /// </summary>
    private float lastSpeed;

    //The speed to keep up
    /// <summary>
    /// 铻虹洏鑴辨墜鐨勭檧澶存椂闂?
    /// </summary>
    public float smooth = 1.0f;

    //Max Rotation Speed
    /// <summary>
    /// 鏈€澶ф棆杞€熷害
    /// </summary>
    private float maxTurnSpeed = 20.0f;
    private void Start()
    {
        //Get Script
        pos = this.GetComponent<position>();
    }
    private void Update()
    {
        //Detect Touch

        //None Touch
        if (Input.touchCount <= 0)
        {
            //Last Speed
            if (Mathf.Abs(lastSpeed) > 1.0f)
            {
                //Slow down lastSpeed
                lastSpeed = Mathf.Lerp(this.lastSpeed, 0.0f, Time.deltaTime * smooth);
                // Coasting: lastSpeed decays toward zero each frame. Once its magnitude is 1 or
                // less, the snapping branch below takes over.
                this.transform.Rotate(Vector3.down * lastSpeed, Space.Self);
            }
            else
            {

                //Num
                int count = pos.GetGameObjectCount;
                // With no items there is no angle to snap to.
                if (count == 0) return;

                //Gap angle
                //*************************Length********************
                float gap = 360 / count;

                //Angle y
                float curAng = Mathf.Abs(pos.GetTurnAngle);

                //4.5-5
                //0.5
                float tmpAng = curAng / gap;

                //4
                int flatAng = (int)tmpAng;

                //0.5
                float smallAng = tmpAng - flatAng;

                // Rounds the current angle to the nearest multiple of gap. With gap 72 and 300
                // degrees, 300 / 72 = 4.17, so the target is 288. An exact half rounds down.
                float finalAng;

                //Whether auto change to 45 degree
                if (smallAng > 0.5f)
                {
                    finalAng = (flatAng + 1) * gap;
                }
                else
                {
                    finalAng = flatAng * gap;
                }

                Quaternion quaternion = new Quaternion();

                //Continue Rotate fit the 45 degree
                quaternion.eulerAngles = new Vector3(0.0f, finalAng, 0.0f);
                // Lerp eases toward the snapped angle, so the ring settles over several frames
                // rather than jumping.
                this.transform.rotation = Quaternion.Lerp(this.transform.rotation, quaternion, Time.deltaTime * smooth);
            }
        }
        else if (Input.touchCount == 1)
        {

            // A drag counts only if it starts right of the leftmost tenth of the screen. Any new
            // touch also stops coasting.
            Touch touch = Input.GetTouch(0);
            //Single Touch
            //Judge Status
            //Began
            if (touch.phase == TouchPhase.Began)
            {
                //Slide left Area
                control = touch.position.x >= Screen.width / 10.0f;
                //The Last Speed is 0
                lastSpeed = 0.0f;
            }
            //Rotation
            else if (touch.phase == TouchPhase.Moved)
            {
                //Detect Can't Operation
                if (control)
                {

                    //Divided Speed
                    float speed = touch.deltaPosition.x / 10.0f;
                    // Caps a fast swipe at 20 degrees per frame. The clamped value becomes the
                    // speed the ring coasts with after release.
                    speed = Mathf.Clamp(speed, -maxTurnSpeed, maxTurnSpeed);
                    lastSpeed = speed;

                    //Rotate Object
                    this.transform.Rotate(Vector3.down * speed, Space.Self);
                }
            }
            //Ended
            else if (touch.phase == TouchPhase.Ended)
            {
                //End Operation
                control = false;
            }
        }
    }

}
