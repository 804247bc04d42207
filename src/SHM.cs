/*
 * Bobs the object 20 units above and below its starting local Y along sin(2t), one cycle about
 * every 3.14 seconds. OnEnable resets the clock so each enable starts from the middle.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SHM : MonoBehaviour {
    private float originY;

    private void Awake() {
        originY = transform.localPosition.y;
    }

    IEnumerator _SHM() {
        float t = 0;
        while (true) {
            Tool.SetLocalPositionY(transform, originY + 20 * Mathf.Sin(t * 2));
            t += Time.deltaTime;
            yield return null;
        }
    }

    private void OnEnable() {
        tm = 0;
    }

    float tm = 0;

    private void Update() {
        Tool.SetLocalPositionY(transform, originY + 20 * Mathf.Sin(tm * 2));
        tm += Time.deltaTime;
    }
}
