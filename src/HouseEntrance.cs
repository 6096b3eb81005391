using UnityEngine;

/// <summary>
/// Read by PlayerStuff on trigger entry. ConnectedHouseCam is switched on while inside.
/// </summary>
public class HouseEntrance : MonoBehaviour
{
    public GameObject ConnectedHouseCam;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
