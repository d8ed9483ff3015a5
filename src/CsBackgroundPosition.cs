/*
 * Each frame copies goalPos's local position and UIPanel clip offset onto this panel, keeping the
 * two aligned.
 */
using UnityEngine;

public class CsBackgroundPosition : MonoBehaviour {
    public Transform goalPos;

    void Update()
    {
        transform.localPosition = goalPos.localPosition;
        transform.GetComponent<UIPanel>().clipOffset = goalPos.GetComponent<UIPanel>().clipOffset;
    }
}
