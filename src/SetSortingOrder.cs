/*
 * Stores a sorting-order number per object, set in the Inspector.
 */
using UnityEngine;

public class SetSortingOrder : MonoBehaviour
{
    /// <summary> 层级 </summary>
    public int sortingOrder;
    private void Awake()
    {

    }

}
