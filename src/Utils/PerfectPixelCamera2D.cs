/*
 * Sizes an orthographic camera so the base resolution maps at pixelPerUnit pixels per world unit.
 * It either keeps the base height fixed or fits the base width to the screen's aspect ratio. Awake
 * computes the size once. Update compares the screen size and behaviour with stored previous
 * values and recomputes when any of them differs. ExecuteInEditMode makes this run in the editor
 * as well.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utils
{
    [ExecuteInEditMode]
    public class PerfectPixelCamera2D : MonoBehaviour
    {
        [SerializeField]
        private int baseWidth = 1280;
        [SerializeField]
        private int baseHeight = 720;
        [SerializeField]
        private int pixelPerUnit = 100;
        [SerializeField]
        private PerfectPixelCamera2DBehaviour behaviour;

        private Camera pixelCamera;
        private int previousWidth;
        private int previousHeight;
        /// <summary>
        /// previousWidth and previousHeight start at 0, so the first Update normally detects a
        /// change and recomputes.
        /// </summary>
        private PerfectPixelCamera2DBehaviour previousBehaviour = PerfectPixelCamera2DBehaviour.MatchOnWidth;

        private void Awake()
        {
            // Expects a Camera component on the same object.
            pixelCamera = GetComponent<Camera>();
            // Update applies later changes to the screen size or behaviour.
            UpdateCamera();
        }

        private void Update()
        {
            if (previousWidth != Screen.width || previousHeight != Screen.height || previousBehaviour != behaviour)
            {
                UpdatePreviousValues();
                UpdateCamera();
            }
        }

        private void UpdatePreviousValues()
        {
            previousWidth = Screen.width;
            previousHeight = Screen.height;
            previousBehaviour = behaviour;
        }

        private void UpdateCamera()
        {
            if (behaviour == PerfectPixelCamera2DBehaviour.MatchOnHeight)
            {
                MatchOnHeight();
            }
            else if (behaviour == PerfectPixelCamera2DBehaviour.MatchOnWidth)
            {
                MatchOnWidth();
            }
        }

        private void MatchOnHeight()
        {
            // The size is fixed regardless of screen: 720 / 2 / 100 gives 3.6.
            pixelCamera.orthographicSize = (((float)baseHeight) / 2f / pixelPerUnit);
        }

        private void MatchOnWidth()
        {
            // This is the visible height in base pixels for the current aspect. At 1920x1080 it is
            // 1280*1080/1920 = 720, giving size 3.6. At 2560x1080 it is 540, giving size 2.7.
            float width = ((float)baseWidth * (float)Screen.height / (float)Screen.width);
            pixelCamera.orthographicSize = (width / 2f / pixelPerUnit);
        }
    }
}
