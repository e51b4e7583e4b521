/*
 * Keeps, for each seeded value of type, a first-touch GameObject and a confirmed one, plus a list
 * of objects marked visible. SetFirstObject stores or clears the first-touch slot, and the
 * SetComfirmFirstObject overloads copy that slot into the confirmed one, so a first touch must be
 * recorded before a confirmation can take effect. Both dictionaries are seeded in Awake with five
 * keys, and reading a key not seeded there throws KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using System;

public class Record : MonoBehaviour
{
    //Current Touch GameObject 
    private Dictionary<type,GameObject> tmpfirstObjects;
    //Double click to confirm current GameObject
    private Dictionary<type,GameObject> comfirm;
    //Show Object
    private List<GameObject> visualObjects;

    private void Awake()
    {
        //Init
        tmpfirstObjects = new Dictionary<type, GameObject>()
        {
            {type.c2,null },
            {type.c22,null},
            {type.c47,null},
            {type.c68,null},
            {type.c8,null}
        };

        //Init
        comfirm = new Dictionary<type, GameObject>()
        {
            {type.c2,null},
            {type.c22,null},
            {type.c47,null},
            {type.c68,null},
            {type.c8,null}
        };

        //Init
        visualObjects = new List<GameObject>();
    }

    public void SetVisualObject(GameObject Object, bool visual = true)
    {
        // The Contains checks keep the list free of duplicates and make removing an absent object
        // do nothing.
        if (visual && !visualObjects.Contains(Object))
        {
            visualObjects.Add(Object);
        }
        else if (!visual && visualObjects.Contains(Object))
        {
            visualObjects.Remove(Object);
        }
    }
    //Set First Touch GameObject
    public void SetFirstObject(type t, GameObject firstObject = null, bool isFirst = true)
    {
        //Is the First Touch
        if (isFirst)
        {
            tmpfirstObjects[t] = firstObject;
        }
        else
        {
            tmpfirstObjects[t] = null;
        }
    }

    //Double Tap to Confirm current GameObject
    public void SetComfirmFirstObject(type t, GameObject firstObject)
    {
         // Confirmation is ignored unless the object is the stored first touch for t and differs
         // from the confirmed one, so passing any other object leaves comfirm unchanged.
         if(GetFirstObject(t) == null || GetFirstObject(t) != firstObject || firstObject == comfirm[t])
        {
            return;
        }

        comfirm[t] = firstObject;
    }
    public void SetComfirmFirstObject(type t)
    {
        if(GetFirstObject(t) == null)
        {
            return;
        }

        comfirm[t] = GetFirstObject(t) ; 
    }

    //Get comfirm object
    public GameObject GetComfirmObject(type t)
    {
        return comfirm[t];
    }

    //Get first touch object
    public GameObject GetFirstObject(type t)
    {
        return tmpfirstObjects[t];
    }
 }
