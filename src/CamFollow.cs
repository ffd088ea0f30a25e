/*
 * Each LateUpdate eases the camera toward a point distance units behind the target on z and height
 * units above y 0, ignoring jumps, then aims the camera at the target.
 */
using UnityEngine;

public class CamFollow : MonoBehaviour
{
    public Transform target;

    public float distance = 5;
    public float height = 2;
    //阻尼
    public float dampTrace = 25f;

    void LateUpdate()
    {
        if (!target) return;
        Vector3 pos = target.position + Vector3.back * distance;
        pos.y = 0;
        pos += Vector3.up * height;
        transform.position = Vector3.Lerp(transform.position, pos, dampTrace * Time.deltaTime);
        transform.LookAt(target.position);
    }
}
