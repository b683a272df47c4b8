using UnityEngine;

/// <summary>
/// Simple script for destroying any object.
/// </summary>
public class DestroyObj : MonoBehaviour
{
    public float timer = 0.5f;
    void Start()
    {
    }

    void Update()
    {
        // Counts down frame time; destroys this object once it reaches zero.
        timer -= Time.deltaTime;
        if (timer <= 0)
            Destroy(gameObject);
    }
}
