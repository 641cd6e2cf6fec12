/*
 * Pulses the red channel of the assigned material, stepping 0.02 per frame up past 3 and then down
 * below 0.5, so the speed follows the frame rate.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class MaterialController : MonoBehaviour
    {
        public Material Material;
        private Color baseColor;
        private float multiple = 1;

        void Start()
        {
            baseColor = Material.color;
        }

        /// <summary>
        /// Example: a red value of 1 rises for about 100 frames before it turns back.
        /// </summary>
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
            Material.color = baseColor;
        }
    }
}
