using UnityDI;
using UnityEngine;

// Put on a camera: pushes it onto the CameraStack when it starts (if activateOnStart) and takes it off when destroyed.
public class CameraStackNode : MonoBehaviour
{
    public bool activateOnStart;

    private CameraStack _stack;

    private void Start()
    {
        if (!activateOnStart)
        {
            return;
        }

        _stack = ContainerHolder.Container.Resolve<CameraStack>();
        _stack.Push(GetComponent<Camera>());
    }

    private void OnDestroy()
    {
        if (_stack != null)
        {
            _stack.RemoveCamera(GetComponent<Camera>());
        }
    }
}
