using UnityEngine;

public class OrbGetSucked : MonoBehaviour
{
    public GameObject Target;
    public float Speed;
    public float Delay;

    float Timer;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Moving them into the gravestone
        // Obj has to be connected to the target to move
        if (!Target)
        {
            Destroy(gameObject);
            return;
        }

        Timer += Time.deltaTime;
        Vector3 TowardTarget = Target.transform.position - transform.position;
        if (Timer > Delay)
        {
            float adjustedTime = Timer - Delay;
            // Pull grows with the fourth power of time past Delay and with distance. 0.5 s past
            // Delay moves 0.0625 × Speed of the gap per frame.
            transform.position += TowardTarget * Speed * adjustedTime*adjustedTime*adjustedTime*adjustedTime;
        }

        // Also removed once within 0.01 units of the target.
        if (TowardTarget.magnitude < 0.01f)
        {
            Destroy(gameObject);
        }
    }
}
