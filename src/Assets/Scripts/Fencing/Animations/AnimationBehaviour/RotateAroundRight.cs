using UnityEngine;

public class RotateAroundRight : MonoBehaviour {

    // Update is called once per frame
    private void Update () {
        // Turns about its own right axis at one degree per second.
        transform.RotateAround(transform.position, transform.right, Time.deltaTime * 1f);
	}
}
