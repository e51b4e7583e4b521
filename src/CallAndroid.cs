/*
 * Each instance reads a shared selection index, currentId, from the component on the object named
 * "turnplate", and acts only while that index equals its own serialized id. While it is selected,
 * its box collider is enabled, and otherwise disabled, so only the selected item can be hit. A
 * single touch that ends within 20 pixels of where it began counts as a tap. If a ray from the
 * main camera through that point hits this collider, the id is passed to the current Android
 * activity.
 */
using UnityEngine;
public class CallAndroid : MonoBehaviour
{
    [SerializeField]
    private int id;
    //组件
    private position turnplate;
    private BoxCollider m_collider;
    //触摸开始结束点
    private Vector2 firstPoint = Vector2.zero;

    //滑动最小距离 
    private float MinDistance = 20f;
    // Use this for initialization
    void Start () {
        // Both lookups must succeed here, or every Update call throws when it reads the fields.
        turnplate = GameObject.Find("turnplate").GetComponent<position>();
        m_collider = gameObject.GetComponent<BoxCollider>();

    }
	
	// Update is called once per frame
	void Update () {
        //判断是否选中态
        int currentNum = turnplate.currentId;
        if (currentNum == id && (!m_collider.enabled)) m_collider.enabled = true;
        else if(currentNum != id && m_collider.enabled) m_collider.enabled=false;
        //是选中则后续步骤，不是则return
        if (currentNum != id) return;

        if (Input.touchCount == 1)
        {
            Touch myTouch = Input.GetTouch(0);

            //触摸开始的记录
            if(myTouch.phase == TouchPhase.Began)
            {
                // Vector2.zero marks that no touch is in progress, so a touch that begins exactly
                // at the screen origin is not treated as a tap.
                firstPoint = myTouch.position;
            }
            else if(myTouch.phase == TouchPhase.Ended && firstPoint != Vector2.zero)
            {
                //滑动开始到结束点的距离
                float Distance = Vector2.Distance(firstPoint, myTouch.position);
                //屏幕投射射线
                if (Distance <= MinDistance)
                {
                    Ray ray = Camera.main.ScreenPointToRay(myTouch.position);
                    RaycastHit hit;
                    // Comparing the hit collider with m_collider requires the nearest hit along
                    // the ray to be this object, not another one in front of it.
                    if (Physics.Raycast(ray, out hit) && hit.collider == m_collider)
                    {
                        StartNewActivity(id);
                    }
                }
                // Reset after every release so a later release cannot reuse an old start point.
                firstPoint = Vector2.zero;
            }

            
        }
    }

    public void StartNewActivity(int id)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            // Calls the Java method introFurniture on the activity with the id.
            jo.Call("introFurniture", id);
        }
    }
}
