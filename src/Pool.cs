/*
 * Hides each direct child; grandchildren keep their own active flags.
 */
using UnityEngine;

public class Pool : MonoBehaviour
{
    public void SetHideAll()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(false);
        }
    }
}
