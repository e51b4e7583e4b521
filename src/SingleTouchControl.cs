/*
 * Controls one tracked model with a single finger. A touch that begins on one of the model's box
 * colliders lets drags rotate it. Holding that touch still on the same pixel for grabTime seconds,
 * while a radial image fills, switches to grab mode, where drags slide the model at its camera
 * depth and raycasts look for another model to pair with. Releasing over a same-type model hands
 * the child model, materials and colliders to that model's controller and gives up tracking
 * control. With no touch the model eases back to its local origin unless a match is pending.
 */
using System.Collections.Generic;
using UnityEngine;
using Vuforia;
using System;
using UnityEngine.UI;
using Lean.Touch;

public class SingleTouchControl : MonoBehaviour
{
    /// <summary>
    /// Seconds a still press must last before grab mode starts; timer counts up toward it and is
    /// reset by any rotating drag.
    /// </summary>
    public float grabTime = 2.0f;
    private float timer = 0.0f;
    private bool rotaryState = true;
    private bool canRotate = false;

    /// <summary>
    /// 只获取第一个Model的子物体上的所有Collider，再传入动态的Model上的id子物体
    /// </summary>
    private BoxCollider[] m_colliders;

    private TrackableEventHandler m_handler;
    [HideInInspector]
    public type m_type;

    /// <summary>
    /// Copied from the parent handler; when true the Stationary phase does nothing, so this model
    /// never enters grab mode.
    /// </summary>
    private bool isWhole = false;
    private Vector3 destination = Vector3.zero;
    /// <summary>
    /// Last outline colour written; white means hidden, and ShowOutLine and HideOutLine skip
    /// writing when it already matches.
    /// </summary>
    private Color currentColor = Color.white;
    private Vector2 firstTouchPos = Vector2.zero;

    private Camera cur_camera;
	[SerializeField]
    private Material[] mats;
    private Image processBg;
    private Image processImage; 
    /// <summary>
    /// True while grab mode points at a model of the same type; it stops the return to origin and
    /// makes the release merge the two models.
    /// </summary>
    [HideInInspector]
    public bool match = false;
    private Transform otherTransform;

    void Start()
    {
        // Requires the parent to carry a TrackableEventHandler, whose type and isWhole flag are
        // copied once here.
        m_handler = transform.parent.GetComponent<TrackableEventHandler>();
        m_type = m_handler.m_type;
        isWhole = m_handler.isWhole;
        //Only Modle_West Have Access to Colliders,Other Object Borrows it's Colliders
        m_colliders = transform.GetChild(0).GetComponents<BoxCollider>();
        cur_camera = Camera.main;
        if(mats.Length == 0)
        {
            Debug.Log("Material Lose!");
        }

        processBg = GameObject.Find("processBg").GetComponent<Image>();
        processImage = processBg.transform.GetChild(0).GetComponent<Image>();
        if(processBg== null || processImage == null)
        {
            Debug.Log("processBg or processImage Lose!");
        }
    }

    void Update()
    {

        //No Touch
        if (Input.touchCount <= 0)
        {
            //AutoMovement
            if (transform.localPosition != Vector3.zero && !match)
            {
                Vector3 distance = transform.localPosition - Vector3.zero;
                float magnitude = Vector3.Magnitude(distance) + 2.0f;
                // The step grows with distance: 1 unit away at 60 frames per second gives t = (1 +
                // 2) / 60 = 0.05, so each frame covers 5% of the remaining gap.
                transform.localPosition = Vector3.Lerp(transform.localPosition, Vector3.zero, Time.deltaTime * magnitude);
            }

            //Reset Status
            resetStatus();
            return;
        }

        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            switch (touch.phase)
            {
                case TouchPhase.Began:
                    {
                        Ray ray = Camera.main.ScreenPointToRay(touch.position);
                        RaycastHit rayHit;
                        // Only the nearest hit counts, so a press lands on this model only if one
                        // of its own colliders is the first thing under the finger.
                        if (Physics.Raycast(ray, out rayHit))
                        {
                            foreach (BoxCollider bc in m_colliders)
                            {
                                if (rayHit.collider == bc)
                                {
                                    canRotate = true;
                                    firstTouchPos = touch.position;
                                    break;
                                }
                            }
                        }
                    }
                    break;
                case TouchPhase.Stationary:
                    if (!isWhole)
                    {
                        // Any drift of the finger, even a single pixel, fails the position test
                        // and falls through to AutoMovement instead of advancing the hold.
                        if (rotaryState && canRotate && touch.pressure >= 1 && firstTouchPos == touch.position)
                        {
                            // With grabTime 2 at 60 frames per second about 120 still frames are
                            // needed; the next still frame after that switches to grab mode and
                            // outlines the model yellow.
                            if (timer < grabTime)
                            {
                                timer += Time.deltaTime;
                                UpdateProcess(touch.position);
                            }
                            else
                            {
                                Debug.Log("Change State To Grab State");
                                rotaryState = false;
                                ShowOutLine(Color.yellow);
                            }
                        }
                        else
                        {
                            AutoMovement();
                        }
                    }
                    break;
                case TouchPhase.Moved:
                    if (canRotate)
                    {
                        if (rotaryState)
                        {
                            //Rotating
                            Vector2 ScreenDeltaValue = touch.deltaPosition / 5.0f;
                            // Dividing by 5 turns a 10-pixel horizontal drag into 2 degrees about
                            // the world back axis; vertical drags turn the model about world
                            // right.
                            transform.Rotate(Vector3.back * ScreenDeltaValue.x, Space.World);
                            transform.Rotate(Vector3.right * ScreenDeltaValue.y, Space.World);
                            timer = 0.0f;
                            processBg.enabled = false;
                            processImage.fillAmount = 0.0f;
                        }
                        else
                        {
                            //Move and Grab
                            GrabState(touch.position);
                        }
                    }
                    break;
                case TouchPhase.Ended:
                    if (match)
                    {
                        //Change TrackableEventhandle's parent transform For Display Model
                        Transform childTransform = transform.GetChild(0);
                        // Child 0 is the model that TrackableEventHandler resets on tracking;
                        // moving it under otherTransform takes it out of this target's hierarchy.
                        childTransform.parent = otherTransform;

                        //Add Some compontent To New Parent Object
                        SingleTouchControl otherStc = otherTransform.GetComponentInParent<SingleTouchControl>();
                        // The receiving controller gets this side's materials and colliders, so
                        // its outlines and touch hits cover the merged model.
                        otherStc.AddMaterials(mats);
                        otherStc.AddColliders(m_colliders);

                        aggregation aggr = childTransform.GetComponent<aggregation>();

                        if(aggr == null)
                        {
                            childTransform.gameObject.AddComponent<aggregation>();
                            aggr = childTransform.GetComponent<aggregation>();
                        }

                        aggr.enabled = true;
                        aggr.startAggregation = true;

                        //Lose Control
                        Transform parentTransform = transform.parent;
                        parentTransform.GetComponent<TrackableEventHandler>().loseControl = true;

                        //Reset
                        parentTransform.GetComponent<ImageTargetBehaviour>().enabled = false;
                        GetComponent<LeanScale>().enabled = false;
                        enabled = false;
                    }

                    resetStatus();
                    break;
            }
        }
    }


    /// <summary>
    /// Puts the controller back in rotate mode with no outline, no hold progress and no move
    /// target; it runs on every release and on every frame without touches.
    /// </summary>
    private void resetStatus()
    {

        HideOutLine();

        canRotate = false;
        rotaryState = true;
        timer = 0.0f;
        processBg.enabled = false;
        processImage.fillAmount = 0.0f;
        destination = Vector3.zero;
    }

    /// <summary>
    /// Eases the world position toward destination and clears destination once it is reached;
    /// Unity's Vector3 equality is approximate, so the slowing approach does end.
    /// </summary>
    private void AutoMovement()
    {
        if (destination == Vector3.zero)
        {
            return;
        }

        if (destination != transform.position)
        {
            Vector3 distance = transform.position - destination;
            float magnitude = Vector3.Magnitude(distance) + 2.0f;
            transform.position = Vector3.Lerp(transform.position, destination, Time.deltaTime * magnitude);
        }
        else
        {
            destination = Vector3.zero;
        }
    }

    /// <param name="touchPos"></param>
    private void AutoDetection(Vector2 touchPos)
    {
        if (rotaryState)
        {
            return;
        }
        Ray ray = Camera.main.ScreenPointToRay(touchPos);
        RaycastHit rayHit;
        // A miss leaves rayHit empty and undoes a match, as a hit on our own colliders does.
        if (Physics.Raycast(ray, out rayHit) || match)
        {
            // detectFlag stays true only for a hit on a collider that is not one of this model's
            // own, merged colliders included.
            bool detectFlag = rayHit.collider != null;
            foreach (BoxCollider bc in m_colliders)
            {
                if (rayHit.collider == bc)
                {
                    detectFlag = false;
                    break;
                }
            }
            if (detectFlag)
            {
                // The hit model sits under a SingleTouchControl, also once merged. The same type
                // outlines both models green and sets match; a different type outlines them red.
                SingleTouchControl sc = rayHit.transform.GetComponentInParent<SingleTouchControl>();
                otherTransform = rayHit.transform;
                if (m_type == sc.m_type)
                {
                    ShowOutLine(Color.green);
                    sc.ShowOutLine(Color.green);
                    match = true;
                }
                else
                {
                    ShowOutLine(Color.red);
                    sc.ShowOutLine(Color.red);
                    match = false;
                }
            }
            else
            {
                // Pointing at nothing or at itself clears the old partner's outline and returns
                // this model to the yellow grab outline.
                if (otherTransform != null)
                {
                    SingleTouchControl oldsc = otherTransform.GetComponentInParent<SingleTouchControl>();
                    if (oldsc != null)
                    {
                        oldsc.HideOutLine();
                    }
                }
                ShowOutLine(Color.yellow);
                match = false;
            }
        }
    }

    /// <param name="col"></param>
    public void ShowOutLine(Color col)
    {

        // Each material gets outline width 0.02 and the colour; nothing is written when there are
        // no materials or the colour is unchanged.
        if (mats.Length == 0 || currentColor == col)
        {
            return;
        }

        foreach (Material mat in mats)
        {
            mat.SetFloat("_ShapeLineWidth", 0.02f);
            mat.SetColor("_ShapeColor", col);
        }
        currentColor = col;
    }

    public void HideOutLine()
    {

        if (mats.Length == 0 || currentColor == Color.white)
        {
            return;
        }

        foreach (Material mat in mats)
        {
            mat.SetFloat("_ShapeLineWidth", 0.0f);
            mat.SetColor("_ShapeColor", Color.white);
        }
        currentColor = Color.white;
    }

    /// <param name="touchPos"></param>
    private void UpdateProcess(Vector2 touchPos)
    {
        if (timer > grabTime)
        {
            processBg.enabled = false;
            processImage.fillAmount = 0.0f;
            return;
        }
        if (!processBg.enabled)
        {
            // The progress image moves to the touch's screen position only when it is first shown,
            // so it stays where the hold began.
            processBg.gameObject.GetComponent<RectTransform>().anchoredPosition = touchPos;
            processBg.enabled = true;
        }
        // The fill chases timer / grabTime plus 0.1 at a rate proportional to how far behind it
        // is. With grabTime 2, timer 1 and fill 0.4 at 60 fps: lerpValue 0.1, speed 5, t about
        // 0.083, target 0.6, so the fill becomes about 0.417. When the fill is ahead the rate goes
        // negative and Mathf.Lerp clamps t to 0, so the fill holds.
        float lerpValue = timer / grabTime - processImage.fillAmount;
        float curLerpSpeed = lerpValue * 50.0f;
        processImage.fillAmount = Mathf.Clamp01(Mathf.Lerp(processImage.fillAmount, (timer / grabTime) + 0.1f, Time.deltaTime * curLerpSpeed));
    }

    private void GrabState(Vector3 touchPos)
    {
        Vector3 camPos = cur_camera.transform.position;
        Vector3 objPos = transform.position;
        Vector3 dirToObjPos = objPos - camPos;
        Vector3 camForward = cur_camera.transform.forward;
        // dist is the object's depth along the camera's forward axis, so converting the touch at
        // that depth keeps the model at its current distance: a model 3 units ahead stays 3 units
        // ahead under the finger.
        float dist = Vector3.Dot(dirToObjPos, camForward);
        destination = cur_camera.ScreenToWorldPoint(new Vector3(touchPos.x, touchPos.y, dist));
        AutoMovement();
        AutoDetection(touchPos);
    }

    /// <param name="materials"></param>
    public void AddMaterials(Material[] materials)
    {
        Material[] mergedMaterials = new Material[mats.Length + materials.Length];
        mats.CopyTo(mergedMaterials, 0);
        materials.CopyTo(mergedMaterials, mats.Length);
        mats = mergedMaterials;
    }

    /// <param name="colliders"></param>
    public void AddColliders(BoxCollider[] colliders)
    {
        // Merged colliders count as this model's own, both for starting a touch and for being
        // ignored by AutoDetection.
        BoxCollider[] mergedColliders = new BoxCollider[m_colliders.Length + colliders.Length];
        m_colliders.CopyTo(mergedColliders, 0);
        colliders.CopyTo(mergedColliders, m_colliders.Length);
        m_colliders = mergedColliders;
    }
}
