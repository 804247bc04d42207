/*
 * Marks one point of a row as selected. Each point's child 0 is its unselected look and child 1
 * its selected look.
 */
using UnityEngine;
using UnityEngine.UI;

public class SelectPoint : MonoBehaviour {
    public Transform[] pointsTF;

    public void setPointIndex(int index) {
        hidePoints();
        // An index past the end leaves every point unselected.
        if (index < pointsTF.Length) {
            pointsTF[index].GetChild(0).gameObject.SetActive(false);
            pointsTF[index].GetChild(1).gameObject.SetActive(true);
        }
    }


    void hidePoints() {
        for (int i = 0; i < pointsTF.Length; i++) {
            pointsTF[i].GetChild(0).gameObject.SetActive(true);
            pointsTF[i].GetChild(1).gameObject.SetActive(false);
        }
    }

}
