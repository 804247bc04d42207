/*
 * Serializable pair of a level and a time, so Unity can store it in inspector fields.
 */
using System;

[Serializable]
public class IntFloat
{
    public int level;
    public float time;
}
