/*
 * Shows a number for showTm seconds of scaled time, then hides itself; each SetNum restarts the
 * timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class Damage : MonoBehaviour
{
    public Text textNum;
    public float showTm = 0.8f;
    float leftTm;

    public void SetNum(int num)
    {
        textNum.text = num.ToString();
        leftTm = showTm;
        gameObject.SetActive(true);
    }

    void Update()
    {
        leftTm -= Time.deltaTime;
        if (leftTm <= 0) gameObject.SetActive(false);
    }
}
