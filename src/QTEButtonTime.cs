/*
 * Inspector-editable QTE button entry: an id plus StartTime and ContinueTime values.
 */
using System;

[Serializable]
public class QTEButtonTime
{
    public int id;
    public float StartTime;
    public float ContinueTime;
}
