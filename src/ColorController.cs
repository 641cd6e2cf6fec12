/*
 * Pulses the red channel of this object's renderer material, adding 0.02 per frame until it is
 * above 3, then falling until it is below 0.5, and repeating.
 */
using UnityEngine;

public class ColorController : MonoBehaviour
{
    public float timeSince;
    public float endTime;
    private Material _material;
    private Color baseColor;
    private float multiple = 1;

	void Start ()
    {
        _material = this.GetComponent<Renderer>().material;
        baseColor = _material.color;
	}

    void LateUpdate()
    {
        baseColor.r += 0.02f * multiple;
        if (baseColor.r > 3)
        {
            multiple = -1f;
        }

        if (baseColor.r < 0.5)
        {
            multiple = 1f;
        }
        _material.color = baseColor;
    }
}
