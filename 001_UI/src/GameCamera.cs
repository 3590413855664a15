/*
 * Stops the camera on the same object from producing a depth texture.
 */
using UnityEngine;

/// <summary>
/// Отключает текстуру глубины для камеры
/// </summary>
public class GameCamera : MonoBehaviour
{
    private new Camera camera;

    private void Awake()
    {
        camera = GetComponent<Camera>();
        camera.depthTextureMode = DepthTextureMode.None;
    }

    void Update()
    {
        // Resetting every frame undoes any depth mode set since the previous frame.
        camera.depthTextureMode = DepthTextureMode.None;
    }
}
