using UnityEngine;

/// <summary>
/// Copies the camera's rotation instead of facing its position, so all billboards stay parallel.
/// </summary>
public class Billboard3D : MonoBehaviour
{
    Camera cam;
    // Start is called before the first frame update
    void Start()
    {
        cam = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        transform.rotation = cam.transform.rotation;
    }
}
