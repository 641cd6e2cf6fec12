/*
 * Pins the chosen world axes of the object to the position it had at Start, undoing any movement
 * on those axes each frame while the other axes move freely.
 */
using UnityEngine;

[RequireComponent(typeof(Transform))]
public class AnimationPositionController : MonoBehaviour
{
    public bool OvverideX;
    public bool OvverideY;
    public bool OvverideZ;

    Vector3 originalPosition;
    Transform _transform;

    void Start()
    {
        _transform = GetComponent<Transform>();
        originalPosition = _transform.position;
    }

    void Update()
    { }

    void LateUpdate()
    {
        var x = _transform.position.x;
        var y = _transform.position.y;
        var z = _transform.position.z;
        // Example: with OvverideY set and a start y of 0, an animated y of 1.2 is put back to 0.
        if (OvverideX) 
            x = originalPosition.x;
        if (OvverideY) 
            y = originalPosition.y;
        if (OvverideZ) 
            z = originalPosition.z;
        _transform.position = new Vector3(x, y, z);
    }
}
