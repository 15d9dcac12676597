/*
 * Sets or exposes the camera an object renders with.
 */
using UnityEngine;

public interface IUseCamera {

    void SetCamera();
    void SetCamera(Camera c);

    Camera RenderCamera { get; set; }
}
