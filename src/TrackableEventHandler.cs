/*
 * Shows or hides the model under a Vuforia image target as its tracking state changes, together
 * with the SingleTouchControl and LeanScale that handle touch on it. Awake finds the model, makes
 * sure both components exist on its parent and starts all three switched off. Start registers with
 * the TrackableBehaviour, whose callbacks then route to OnTrackingFound or OnTrackingLost. After
 * SingleTouchControl sets loseControl on a merge, both handlers return at once.
 */
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Lean.Touch;

public class TrackableEventHandler : MonoBehaviour, ITrackableEventHandler
{

    [HideInInspector]
    public bool loseControl = false;
    /// <summary>
    /// //寰?
    /// </summary>
    public bool isWhole;
    /// <summary>
    /// //妯″瀷
    /// </summary>
    public GameObject showObj;

    public Record record;

    //绫诲瀷
    public type m_type;

    protected TrackableBehaviour mTrackableBehaviour;

    //鎵樻嫿鑴氭湰
    private SingleTouchControl stcScript;
    private LeanScale lsScript;

    protected void Awake()
    {
        if (showObj == null)
        {
            // By default the model is the first child of this object's first child, and its parent
            // is the object SingleTouchControl expects to sit directly under this handler.
            showObj = transform.GetChild(0).GetChild(0).gameObject;
            if (showObj == null)
            {
                Debug.LogError("ShowObj Can't Find");
            }
        }
        stcScript = showObj.transform.parent.gameObject.GetComponent<SingleTouchControl>();
        lsScript = showObj.transform.parent.gameObject.GetComponent<LeanScale>();
        if (stcScript == null)
        {
            Debug.Log("Can't Find rcScript");
            showObj.transform.parent.gameObject.AddComponent<SingleTouchControl>();
            stcScript = showObj.transform.parent.gameObject.GetComponent<SingleTouchControl>();
        }

        if (lsScript == null)
        {
            showObj.transform.parent.gameObject.AddComponent<LeanScale>();
            lsScript = showObj.transform.parent.gameObject.GetComponent<LeanScale>();
            // Only a newly added LeanScale is configured here: it needs two fingers, ignores GUI
            // touches and keeps the scale between 0.5 and 2.
            lsScript.IgnoreGuiFingers = true;
            lsScript.RequiredFingerCount = 2;
            lsScript.ScaleClamp = true;
            lsScript.ScaleMin = new Vector3(0.5f, 0.5f, 0.5f);
            lsScript.ScaleMax = new Vector3(2.0f, 2.0f, 2.0f);
        }
        showObj.SetActive(false);
        stcScript.enabled = false;
        lsScript.enabled = false;

    }

    protected virtual void Start()
    {
        mTrackableBehaviour = GetComponent<TrackableBehaviour>();
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    /// <param name="previousStatus"></param>
    /// <param name="newStatus"></param>
    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus)
    {
        // Detected, tracked and extended-tracked all count as found; every other status hides the
        // model, and the tracked-to-no-pose branch differs from the others only by logging.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
            OnTrackingFound();
        }
        else if (previousStatus == TrackableBehaviour.Status.TRACKED &&
                 newStatus == TrackableBehaviour.Status.NO_POSE)
        {
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
            OnTrackingLost();
        }
        else
        {
            OnTrackingLost();
        }
    }


    protected virtual void OnTrackingFound()
    {
        if (loseControl)
        {
            return;
        }

        // Resetting only when something is switched off means repeated found callbacks do not snap
        // back a model the user has already moved, rotated or scaled.
        if (!showObj.activeInHierarchy || !stcScript.enabled || !lsScript.enabled)
        {
            Transform childTransform = transform.GetChild(0);
            // Child 0 returns to the target's origin with no rotation and unit scale before it is
            // shown.
            childTransform.localPosition = Vector3.zero;
            childTransform.localRotation = Quaternion.identity;
            childTransform.localScale = Vector3.one;

            showObj.SetActive(true);
            stcScript.enabled = true;
            lsScript.enabled = true;
        }
    }

    protected virtual void OnTrackingLost()
    {

        if (loseControl)
        {
            return;
        }

        // Hiding the model and disabling both components together stops touch handling for a model
        // that is not visible.
        if (showObj.activeInHierarchy || stcScript.enabled || lsScript.enabled)
        {
            showObj.SetActive(false);
            stcScript.enabled = false;
            lsScript.enabled = false;
        }
    }

}
