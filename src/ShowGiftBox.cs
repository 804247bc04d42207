/*
 * One gift box display, made from a Resources prefab on the first use of self. It shows one box
 * per gift id received, in array order.
 */
using System.Collections.Generic;
using UnityEngine;

public class ShowGiftBox : MonoBehaviour
{
    static ShowGiftBox instance;
    public GameObject[] boxes;
    public List<int> giftIds = new List<int>();

    public static ShowGiftBox self
    {
        get
        {
            if (instance == null) instance = Instantiate(Resources.Load<ShowGiftBox>("Managers/ShowGiftBox"));
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

    // The server lists the gift ids whose boxes are shown, e.g. "1,3,12".
    public void GetShowGiftBoxData(string data)
    {
        giftIds.Clear();
        // Splits on commas and semicolons and drops parts that are not integers: "4;7,x" gives two
        // ids, so the first two boxes show.
        foreach (string s in data.Split(',', ';'))
        {
            int id;
            if (int.TryParse(s.Trim(), out id)) giftIds.Add(id);
        }
        for (int i = 0; i < boxes.Length; i++) boxes[i].SetActive(i < giftIds.Count);
    }
}
