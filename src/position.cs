using UnityEngine;
using UnityEngine.UI;
using System;

public class position : MonoBehaviour
{
    //Init GameObjects
    /// <summary>
    /// 棰嗕贡鏁扮粍
    /// </summary>
    public Transform[] gameObjects;
    //Current Rotate Object Id
    /// <summary>
    /// 褰撳墠GameObject Id
    /// </summary>
    public int currentId = 0;
    //Radius
    /// <summary>
    /// 鎴睞ius
    /// </summary>
    public float radius = 5.0f;

    /// <summary>
    /// 瑙掑害
    /// </summary>
    public float GetTurnAngle
    {
        get
        {
            return this.transform.rotation.eulerAngles.y;
        }
    }
    /// <summary>
    /// GameObjects鏁扮粍闀垮害
    /// </summary>
    public int GetGameObjectCount
    {
        get
        {
            return gameObjects.Length;
        }
    }
    private void Start()
    {
        //Num
        //*************************Length******************************
        int count = GetGameObjectCount;

        //min
        if(count < 3)
        {
            // With fewer than three items the ring is not laid out, and no LookAtCamera is added.
            return;
        }

        //Angle
        float gap = 360 / count;

        // Item i sits i * gap degrees clockwise from +Z. With radius 5 and five items the gap is
        // 72, so item 1 lands near (4.76, 0, 1.55). 360 / count is integer division, so seven items
        // get 51-degree steps.
        for(int i = 0; i < count; i++)
        {
            float X;
            float Z;
            float angle = gap * i;
            X = (radius * Mathf.Sin((angle) * Mathf.Deg2Rad));
            Z = (radius * Mathf.Cos((angle) * Mathf.Deg2Rad));

            //Position
            gameObjects[i].position = new Vector3(X, 0.0f, Z);

            //Set Prent
            gameObjects[i].transform.parent = this.transform;

            //Add Script
            if(gameObjects[i].gameObject.GetComponent<LookAtCamera>() == null)
            {
                gameObjects[i].gameObject.AddComponent<LookAtCamera>();
            }
        }
    }
    /// <summary>
    /// Adding half a step centres each id's range on its item: with five items the step is 72, so
    /// 350 degrees becomes 26 and gives id 0, and 40 becomes 76 and gives id 1. The step is the
    /// layout's gap, and the ids wrap at the item count.
    /// </summary>
    private void Update()
    {
        if (GetGameObjectCount == 0) return;
        int gap = 360 / GetGameObjectCount;

        //More than 360 - gap / 2
        float tmpAngle = GetTurnAngle + gap / 2.0f;
        if(tmpAngle >= 360.0f)
        {
            tmpAngle -= 360.0f;
        }

        //Current Id index
        currentId = (int)tmpAngle / gap % GetGameObjectCount;
    }
}
