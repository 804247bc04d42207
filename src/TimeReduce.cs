/*
 * Draws a countdown bar. showTimeNum fills TimeIma with the unused share of baseNum and slides
 * objLight from x 143.7 to -88; half used gives fill 0.5 and x 27.85. OnEnable puts the widget
 * back at (0, 80).
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;

public class TimeReduce :MonoBehaviour
{
    public Image TimeIma;
    public Transform objLight;

    void Start() {
        
    }

    private void OnEnable()
    {
        transform.GetComponent<RectTransform>().anchoredPosition = new Vector3(0, 80, 0);
    }

    public void showTimeNum(float tempTimeNum, float baseNum)
    {
        TimeIma.fillAmount = 1 - tempTimeNum / baseNum;
        Tool.SetLocalPositionX(objLight, 143.7f - tempTimeNum / baseNum * 231.7f);
    }
}
