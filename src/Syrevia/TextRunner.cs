/*
 * Scrolls one Text inside a horizontal ScrollRect when the text is wider than its holder, and only
 * sets its alignment when it fits. Assigning Text2Display restarts the coroutine. In non-loop mode
 * the view sweeps from one end to the other and back, pausing a second at each end. In loop mode
 * the text is doubled and the normalized position wraps for an endless scroll. Awake caches the
 * holder's width and ScrollRect, so Holder must carry both before any text is assigned.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
namespace Syrevia
{
    public class TextRunner : MonoBehaviour
    {
        public Text txtText;
        public GameObject Holder;
        /// <summary>
        /// Only run_loop reads this field; run uses its own local of the same name.
        /// </summary>
        public eRunType runType = eRunType.BackWard;
        private string text2Display;
        private float holderWidth;
        private ScrollRect hsRect;
        private Coroutine cRunner;

        /// <summary>
        /// Divides the sweep time. At 0 the time becomes infinite and the per-frame step zero, so
        /// the text never moves.
        /// </summary>
        public float speed = 1f;
        public bool IsLoop = false;
        public TextAnchor TextAlign;

        /// <summary>
        /// Write-only property: assigning starts or stops scrolling, and nothing can read the value
        /// back through it.
        /// </summary>
        public string Text2Display
        {
            set
            {
                text2Display = value;
                txtText.text = value;
                if (!string.IsNullOrEmpty(value))
                {
                    this.Run();
                }
                else
                {
                    // Null or empty text stops scrolling but leaves the scroll position where it
                    // was.
                    if (cRunner != null)
                    {
                        StopCoroutine(cRunner);
                    }
                }
            }
        }

        private void Awake()
        {
            // Read once here, so later resizes of the holder are not seen by the width checks.
            holderWidth = Holder.GetComponent<RectTransform>().sizeDelta.x;
            hsRect = Holder.GetComponent<ScrollRect>();
        }

        void Run()
        {
            // Stops any previous coroutine so that only one drives the scroll rect at a time.
            if (cRunner != null)
            {
                StopCoroutine(cRunner);
            }

            if (!IsLoop)
            {
                cRunner = StartCoroutine(run());
            }
            else
            {
                
                cRunner = StartCoroutine(run_loop());
            }
        }
        IEnumerator run()
        {
            // Waits until layout has resized the text to its new content before its width is
            // measured.
            yield return new WaitForEndOfFrame();
            var textWidth = txtText.GetComponent<RectTransform>().sizeDelta.x;
            if (textWidth > holderWidth)
            {
                // For example, text 800 wide in a 400 holder at speed 1 gives 50. Because deltaX
                // comes from the current frame's deltaTime and then stays fixed, at 0.02 s it is
                // 0.0004, which is 2500 frames per sweep at any frame rate.
                float secs = (textWidth - holderWidth) / 8 / speed;
                float deltaX = Time.deltaTime / secs;
                float x = 0;
                hsRect.normalizedPosition = new Vector2(x, 0);
                // This local shadows the field, so this mode always starts moving forward from x =
                // 0.
                var runType = eRunType.Forward;
                while (true)
                {
                    if (runType == eRunType.Forward)
                    {
                        x += deltaX;
                        hsRect.normalizedPosition = new Vector2(x, 0);
                        if (x >= 1)
                        {
                            // Clamps the overshoot before reversing so the next sweep starts
                            // exactly at the end.
                            x = 1;
                            runType = eRunType.BackWard;
                            yield return new WaitForSeconds(1);
                        }
                    }
                    else
                    {
                        x -= deltaX;
                        hsRect.normalizedPosition = new Vector2(x, 0);
                        if (x <= 0)
                        {
                            x = 0;
                            runType = eRunType.Forward;
                            yield return new WaitForSeconds(1);
                        }
                    }
                    yield return null;
                }
            }
            else
            {
                // When the text fits, it gets the configured alignment and the coroutine ends
                // without scrolling.
                txtText.alignment = TextAlign;
            }



        }

        IEnumerator run_loop()
        {
            yield return new WaitForEndOfFrame();

            float textWidth = txtText.GetComponent<RectTransform>().sizeDelta.x;
            if (textWidth > holderWidth)
            {
                // Appends a copy with two-space gaps, so there is twice the content to pass before
                // the position wraps.
                txtText.text = txtText.text + "  " + txtText.text + "  ";
                // Waits again so layout re-measures the doubled text before the step size is
                // computed.
                yield return new WaitForEndOfFrame();
                textWidth = txtText.GetComponent<RectTransform>().sizeDelta.x;
                float secs = (textWidth - holderWidth) / 8 / speed;
                float deltaX = Time.deltaTime / secs;
                // BackWard raises x from 0 and Forward lowers it from 1. The step is computed as
                // in run.
                if (runType == eRunType.BackWard)
                {
                    float x = 0;
                    hsRect.normalizedPosition = new Vector2(x, 0);
                    while (true)
                    {
                        x += deltaX;
                        hsRect.normalizedPosition = new Vector2(x, 0);
                        if (x >= 1)
                        {
                            // Subtracting rather than resetting keeps the overshoot, so 1.0003
                            // becomes 0.0003 and the pace stays even.
                            x--;
                        }
                        Debug.Log("x:" + x);
                        yield return null;
                    }
                }
                else if (runType == eRunType.Forward)
                {
                    float x = 1;
                    hsRect.normalizedPosition = new Vector2(x, 0);
                    while (true)
                    {
                        x -= deltaX;
                        hsRect.normalizedPosition = new Vector2(x, 0);
                        if (x <= 0)
                        {
                            // Mirrors the wrap above: -0.0003 becomes 0.9997.
                            x++;
                        }
                        yield return null;
                    }
                }
            }
            else
            {
                txtText.alignment = TextAlign;
            }
        }

        public enum eRunType
        {
            Forward, BackWard
        }
    }
}
