/*
 * Exposes the last awakened instance statically, with its transform cached in myTF.
 */
using System;
using UnityEngine;

public class SelectGroundCamera : MonoBehaviour
{
    public static SelectGroundCamera Instance;
    [NonSerialized]
    public Transform myTF;

    void Awake()
    {
        Instance = this;
        myTF = transform;
    }
}
