using System;
using System.Collections.Generic;
using UnityEngine;

// The scene's cameras in a stack: only the camera on top renders; pushing a camera puts it on top,
// removing the top one hands the view back to the one below.
public class CameraStack : MonoBehaviour
{
    public event Action<Camera, bool> OnCameraChanged = (camera, state) => { };

    private readonly List<Camera> _cameras = new List<Camera>();

    public Camera TopCamera
    {
        get
        {
            for (int i = _cameras.Count - 1; i >= 0; i--)
            {
                if (_cameras[i] != null)
                {
                    return _cameras[i];
                }
            }

            return null;
        }
    }

    public void Push(Camera camera)
    {
        if (camera == null)
        {
            return;
        }

        Camera previous = TopCamera;
        _cameras.RemoveAll(c => c == null || c == camera);
        _cameras.Add(camera);

        if (previous != null && previous != camera)
        {
            SetState(previous, false);
        }

        SetState(camera, true);
    }

    public void RemoveCamera(Camera camera)
    {
        bool wasTop = camera != null && camera == TopCamera;
        if (!_cameras.Remove(camera))
        {
            return;
        }

        _cameras.RemoveAll(c => c == null);
        if (camera != null)
        {
            SetState(camera, false);
        }

        if (wasTop && TopCamera != null)
        {
            SetState(TopCamera, true);
        }
    }

    private void SetState(Camera camera, bool state)
    {
        camera.enabled = state;
        OnCameraChanged(camera, state);
    }
}
