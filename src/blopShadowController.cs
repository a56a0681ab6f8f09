using UnityEngine;

public class blopShadowController : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        // Follows the parent's position every frame, with its rotation facing straight down and
        // turned by the parent's forward.
        transform.position = transform.parent.position;
        transform.rotation = Quaternion.LookRotation(-Vector3.up, transform.parent.forward);
    }
}
