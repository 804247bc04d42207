/*
 * Gives the listed panels sorting orders in array order, so each panel's renderers draw above its
 * own canvas and below the next panel. Panel i gets canvas order 2i and renderer order 2i + 1;
 * panel 2 uses 4 and 5, and panel 3 starts at 6.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class UIDepth : MonoBehaviour
{
    ///<summary>目前版本UIDepth只能挂在UIRoot下</summary>
    public static UIDepth self;
    public RectTransform[] panelRTFs;
    public Dictionary<RectTransform, int> panelRenderOrderDic = new Dictionary<RectTransform, int>();

    private void Awake()
    {
        self = this;
    }

    void Start ()
    {
        for (int i = 0; i < panelRTFs.Length; i++)
        {
            // Every listed panel must have a Canvas, and listing a panel twice makes the
            // dictionary Add throw.
            Canvas itemCanvas = panelRTFs[i].GetComponent<Canvas>();
            if (panelRTFs[i].GetComponent<GraphicRaycaster>() == null)
            {
                panelRTFs[i].gameObject.AddComponent<GraphicRaycaster>();
            }
            itemCanvas.sortingOrder = 2 * i;
            Renderer[] renders = panelRTFs[i].GetComponentsInChildren<Renderer>(true);
            int renderOrder = 2 * i + 1;
            for (int j = 0; j < renders.Length; j++)
            {
                renders[j].sortingOrder = renderOrder;
            }
            panelRenderOrderDic.Add(panelRTFs[i], renderOrder);
        }
    }

    public void SetChangeRendersDepth(RectTransform panelRTF, Renderer[] renders)
    {
        // For renderers added after Start; the panel must be one of panelRTFs, or the lookup
        // throws.
        int renderOrder = panelRenderOrderDic[panelRTF];
        for (int i = 0; i < renders.Length; i++)
        {
            renders[i].sortingOrder = renderOrder;
        }
    }

}
