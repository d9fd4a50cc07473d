/*
 * Places the header 250 units below the screen's top, then removes itself.
 */
using UnityEngine;

public class HomeHeaderAnchor : MonoBehaviour {

    void Start()
    {
        transform.localPosition = new Vector3(0, UIRootScreenAdjust.ScreenHalfSize.y - 250f, transform.localPosition.z);
        
        Destroy(this);
    }
}
