/*
 * Keeps an object turned to face the top camera of the injected camera stack each frame. When
 * fading is on, it also scales the object by how squarely the camera sees the object's starting
 * orientation.
 */
using PestelLib.TaskQueueLib;
using UnityDI;
using UnityEngine;

public class CameraFacingBillboard : MonoBehaviour
{
    [Dependency] private CameraStack _cameraStack;

    [SerializeField] private bool _fade;
    private Vector3 _initialScale;
    private Transform _direction;
    private void Start()
    {
        ContainerHolder.Container.BuildUp(this);

        _initialScale = transform.localScale;

        //create board normal direction visualization object
        var directionObj = new GameObject(this.gameObject.name + "_dir");
        _direction = directionObj.transform;
        // The helper is parented beside the board rather than under it, so it keeps the board's
        // starting rotation while LookAt turns the board.
        _direction.SetParent(transform.parent, false);
        _direction.rotation = transform.rotation;
    }

    void Update()
    {
        if (_cameraStack.TopCamera == null) return;
        Camera camera = _cameraStack.TopCamera;

        transform.LookAt(transform.position + camera.transform.rotation * -Vector3.forward,
            camera.transform.rotation * Vector3.up);
            
        if (_fade)
        {
            // This is 1 when the camera looks straight along the starting normal, 0.5 at 60
            // degrees off and 0 edge-on. From behind it goes negative, which mirrors the scale.
            float distance = Vector3.Dot(_direction.forward, -camera.transform.forward);
            transform.localScale = new Vector3(_initialScale.x * distance, _initialScale.y * distance, _initialScale.z * distance);
        }
    }
}
