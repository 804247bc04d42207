/*
 * Shows one text tip and hides it showTime seconds later in unscaled time, so it also hides while
 * paused; a new tip replaces the text and restarts the timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelShowTips : MonoBehaviour
{
    public GameObject objTips;
    public Text textTips;
    public float showTime = 2f;
    float hideTm;

    void Awake()
    {
        objTips.SetActive(false);
    }

    public void ShowWordTips(string word)
    {
        textTips.text = word;
        objTips.SetActive(true);
        hideTm = Time.unscaledTime + showTime;
        Debug.Log("[tip] " + word);
    }

    void Update()
    {
        if (objTips.activeSelf && Time.unscaledTime >= hideTm) objTips.SetActive(false);
    }
}
