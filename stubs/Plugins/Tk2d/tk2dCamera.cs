// Stands in for 2D Toolkit's tk2dCamera, tk2dPixelPerfectHelper and tk2dTextMesh.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
    public static tk2dCamera inst;
    public Camera mainCamera => GetComponent<Camera>();

    void Awake() => inst = this;
}

public class tk2dPixelPerfectHelper : MonoBehaviour
{
    public static tk2dPixelPerfectHelper inst;

    void Awake() => inst = this;
}

public class tk2dTextMesh : MonoBehaviour { }
