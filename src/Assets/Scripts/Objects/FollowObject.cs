/*
 * Each frame, places this object at the target's position plus the offset, and leaves it where it
 * is while no target is set.
 */
using UnityEngine;

public class FollowObject : MonoBehaviour
{
    private Transform target;
    private Vector3 offset;
    public void SetTarget(Transform target, Vector3 offset)
    {
        this.target = target;
        this.offset = offset;
    }

    private void Update()
    {
        if (target != null)
            transform.position = target.position + offset;
    }
}
