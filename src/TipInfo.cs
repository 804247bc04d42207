/*
 * Inspector data: FingerParent and TipParent transforms and a float destoryTm.
 */
using UnityEngine;

[System.Serializable]
public class TipInfo
{
    public Transform FingerParent;
    public Transform TipParent;
    public float destoryTm;
}
