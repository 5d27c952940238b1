// Stands in for the SmoothFollow camera script: trails target at distance/height and looks at lookAtTransform.
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
    public Transform target;
    public Transform lookAtTransform;
    public float distance = 10f;
    public float height = 5f;
    public float heightDamping = 2f;
    public float rotationDamping = 3f;

    void LateUpdate()
    {
        if (!target) return;
        Quaternion yaw = Quaternion.Slerp(Quaternion.Euler(0f, transform.eulerAngles.y, 0f),
            Quaternion.Euler(0f, target.eulerAngles.y, 0f), rotationDamping * Time.deltaTime);
        float y = Mathf.Lerp(transform.position.y, target.position.y + height, heightDamping * Time.deltaTime);
        Vector3 pos = target.position - yaw * Vector3.forward * distance;
        pos.y = y;
        transform.position = pos;
        transform.LookAt(lookAtTransform ? lookAtTransform : target);
    }
}
