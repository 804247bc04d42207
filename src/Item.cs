/*
 * Fills an item slot: icon from Resources/ItemIcon by the enum name, the name looked up as a
 * language key, and the count as x5.
 */
using UnityEngine;
using UnityEngine.UI;

public class Item : MonoBehaviour
{
    public Image imgIcon;
    public Text textName;
    public Text textNum;

    public void SetInit(ItemIdEnum itemId, int num)
    {
        imgIcon.sprite = Resources.Load<Sprite>("ItemIcon/" + itemId);
        textName.text = LanguageManager.instance.GetString(itemId.ToString());
        textNum.text = "x" + num;
    }
}
