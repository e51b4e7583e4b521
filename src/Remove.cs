/*
 * At Start, fetches the current Android activity through UnityPlayer.currentActivity and calls its
 * Java method removeCover; the using blocks dispose both Java references afterwards.
 */
using UnityEngine;
using UnityEngine.UI;

public class Remove : MonoBehaviour
{
    /// <summary>
    /// 绉婚櫎
    /// </summary>
    public void RemoveCover()
    {
        using (AndroidJavaClass playerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject playerActivity = playerClass.GetStatic<AndroidJavaObject>("currentActivity"))
        {
            playerActivity.Call("removeCover");
        }

    }
    private void Start()
    {
        RemoveCover();
    }
    void Update()
    {
    }
}
