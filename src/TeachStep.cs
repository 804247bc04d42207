/*
 * One tutorial step: the transform the finger or tip is placed over.
 */
using UnityEngine;

[System.Serializable]
public class TeachStep
{
    public Transform TeachTF;
}
