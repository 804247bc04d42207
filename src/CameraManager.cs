/*
 * Exposes the most recently woken instance and its UI camera through Instance.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public static CameraManager Instance;
    public Camera UICamera;

    void Awake()
    {
        Instance = this;
    }
}
