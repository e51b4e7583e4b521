/*
 * Shows one of two groups of Vuforia image targets, wholes or parts, depending on a scrollbar that
 * starts at 0 with the wholes group active. UpdateSizeByValue scales both rects inversely between
 * 0.8 and 1 and switches groups when the value crosses 0.5. Each frame, Update eases a value that
 * sits between the ends toward the nearer end, 0 or 1.
 */
using UnityEngine;
using Vuforia;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    public ImageTargetBehaviour[] wholes;
    public ImageTargetBehaviour[] parts;
    public Scrollbar bar;
    public RectTransform rt_whole;
    public RectTransform rt_part;
    private bool isWhole;
    public float smooth =2;
    private float min =0.8f, max=1;
    // Use this for initialization
    void Start()
    {
        bar.value = 0;
        isWhole = true;
        setStatus();
        
    }

    /// <summary>
    /// Exactly one group has its behaviours and game objects enabled, and the other group is fully
    /// disabled.
    /// </summary>
    private void setStatus()
    {
        if (isWhole)
        {
            foreach(ImageTargetBehaviour t in wholes)
            {
                t.enabled = true;
                t.gameObject.SetActive(true);
            }
            foreach(ImageTargetBehaviour t in parts)
            {
                t.enabled = false;
                t.gameObject.SetActive(false);
            }
        }
        else
        {
            foreach (ImageTargetBehaviour t in wholes)
            {
                t.enabled = false;
                t.gameObject.SetActive(false);
            }
            foreach (ImageTargetBehaviour t in parts)
            {
                t.enabled = true;
                t.gameObject.SetActive(true);
            }
        }
    }

    public void switchStatus()
    {
        isWhole = !isWhole;
        setStatus();
    }

    public void UpdateSizeByValue()
    {
        float value = bar.value;
        // For example, a value of 0.25 scales the part rect to 0.85 and the whole rect to 0.95.
        float sizePart = Mathf.Lerp(min,max,value);
        rt_part.localScale = new Vector3(sizePart, sizePart, 1);

        float sizeWhole = Mathf.Lerp(min, max, 1- value);
        rt_whole.localScale = new Vector3(sizeWhole, sizeWhole, 1);

        // A value of exactly 0.5 counts as the wholes side.
        if (isWhole && value > 0.5f || !isWhole && value <= 0.5f)
            switchStatus();
    }


    // Update is called once per frame
    void Update()
    {
        if (bar.value >= 0.5f && bar.value < 1)
        {
            // Each frame moves a fraction of the remaining gap; at 60 fps with smooth 2, t is
            // about 0.033, so 0.6 becomes about 0.613. The snap ends the otherwise endless
            // approach.
            float upper = Mathf.Lerp(bar.value, 1, Time.deltaTime * smooth);
            if (upper >= 0.97f)
                upper = 1;
            bar.value = upper;
        }
        else if (bar.value > 0 && bar.value < 0.5f)
        {
            // Mirrors the upper branch, snapping to 0 once the value falls to 0.03 or below.
            float lower = Mathf.Lerp(bar.value, 0, Time.deltaTime * smooth);
            if (lower <= 0.03f)
                lower = 0;
            bar.value = lower;
        }
            
    }
}
