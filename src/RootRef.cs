using UnityEngine;

/// <summary>
/// Sits on the child that holds the collider and points at the object that holds the script.
/// </summary>
public class RootRef : MonoBehaviour
{
    public GameObject Root;
}
