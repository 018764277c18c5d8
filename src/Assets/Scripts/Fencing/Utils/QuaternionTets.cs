/*
 * Builds a rotation facing world up in Start and rotates the forward axis by it.
 */
using UnityEngine;

public class QuaternionTets : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
	    var normal = Vector3.up;
	    var result = Quaternion.LookRotation(normal);
	    var vec = result*Vector3.forward;
	}
}
