using UnityEngine;

public class DamageText : MonoBehaviour
{
    public TMPro.TextMeshPro Txt;
    public float DisappearTime;
    public float RiseSpeed;
    public float WobbleSpeed;
    public float WobbleAmount;

    float StartingTime;
    float WobbleAngle;

    Color StartingColor;

    void Start()
    {
        // Keeps the full lifetime so the fade below divides by a fixed value.
        StartingTime = DisappearTime;

        StartingColor = Txt.color;
    }

    void Update()
    {
        DisappearTime -= Time.deltaTime;
        if (DisappearTime <= 0)
        {
            Destroy(gameObject);
        }

        transform.position += Vector3.up * RiseSpeed * Time.deltaTime + Vector3.right * Mathf.Sin(WobbleAngle) * WobbleAmount;
        WobbleAngle += Time.deltaTime * WobbleSpeed;

        // Alpha falls linearly from the starting alpha to zero: at half the lifetime left, alpha
        // is half the starting alpha.
        float Percentage = DisappearTime / StartingTime;
        Color newColor = StartingColor;
        newColor.a = StartingColor.a * Percentage;

        Txt.color = newColor;
    }
}
