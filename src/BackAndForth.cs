using UnityEngine;

/// <summary>
/// Bobs its object back and forth along direction around its starting local position.
/// </summary>
public class BackAndForth : MonoBehaviour
{
    public Vector3 direction = Vector3.up;
    public float distance = 10f;
    public float speed = 4f;

    private Vector3 startPosition;

    void Awake()
    {
        startPosition = transform.localPosition;
    }

    void Update()
    {
        transform.localPosition = startPosition + direction * (Mathf.Sin(Time.time * speed) * distance);
    }
}
