/*
 * A QTE button entry, found by id in ButtonQTE, whose hadClick marks it done.
 */
using UnityEngine;

public class CurrentButton
{
    public GameObject btnObj;
    public bool hadClick;
    public int id;
    public float x;
    public float y;
}
