/*
 * Grows a UI RectTransform's size from zero to a target size over time, on the horizontal axis,
 * the vertical axis or both, shaping the growth with an animation curve. Awake resolves the
 * element and captures the target size before OnEnable or Start can trigger SlideIn, which zeroes
 * the size first. SlideIn runs one coroutine per enabled axis and keeps each in its own field, so
 * a new call cancels a running one on the same axis. The optional callback runs once, when the
 * last enabled axis finishes.
 */
using System.Collections;
using UnityEngine;

public class GUISlideIn : MonoBehaviour
{

    [Tooltip("If null it uses 'GetComponent<RectTransform>()' on this GameObject.")]
    [SerializeField] private RectTransform slideInElement = null;
    [Tooltip("Speed of the slide in: 1 = 1 second, 2 = 0.5 second.")]
    [SerializeField] private float speed = 1f;
    [Tooltip("If both are 0 it uses current object size.")]
    [SerializeField] private Vector2 targetSize = Vector2.zero;
    [Tooltip("Slide in horizontally from the RectTransform pivot")]
    [SerializeField] private bool horizontalSlide = true;
    [Tooltip("Slide in vertically from the RectTransform pivot")]
    [SerializeField] private bool verticalSlide = false;
    [Tooltip("Slide happens on OnEnable, if disabled you need to call 'SlideIn()', if true 'slideInOnStart' is ignored.")]
    [SerializeField] private bool slideInOnEnable = true;
    [Tooltip("Slide happens on Start, if disabled you need to call 'SlideIn()'.")]
    [SerializeField] private bool slideInOnStart = false;

    /// <summary>
    /// Sampled with elapsed progress, roughly 0 to 1, and multiplied by the target size, so a curve
    /// rising from 0 to 1 grows the element to full size.
    /// </summary>
    [SerializeField] private AnimationCurve sizeByTime = new AnimationCurve(new Keyframe(0, 1));

    private IEnumerator coroutineX = null;
    private IEnumerator coroutineY = null;

    private void Awake()
    {
        if (!slideInElement)
        {
            slideInElement = GetComponent<RectTransform>();
        }
        // With neither axis enabled there is nothing to animate, so the component turns itself
        // off.
        if (!horizontalSlide && !verticalSlide)
        {
            Debug.Log("[GUI SLIDE IN] Both horizontal slide and vertical slide are disabled, disabling script.");
            enabled = false;
            return;
        }
        if (!slideInElement)
        {
            Debug.LogError("[GUI SLIDE IN] Element: '" + gameObject.name + "' is not a GUI or doesn't have 'slideInElement' set.");
            enabled = false;
            return;
        }
        // Captured here, before any SlideIn call zeroes the size; a zero vector means the size set
        // on the element is the target.
        if (targetSize == Vector2.zero)
        {
            targetSize = slideInElement.sizeDelta;
        }
    }

    private void Start()
    {
        // Skipped when slideInOnEnable is true, because OnEnable has already started the slide.
        if (!slideInOnEnable && slideInOnStart)
        {
            SlideIn(null);
        }
    }

    private void OnEnable()
    {
        if (slideInOnEnable)
        {
            SlideIn(null);
        }
    }

    public void ToZero()
    {
        slideInElement.sizeDelta = Vector2.zero;
    }

    public void SlideIn(System.Action Callback = null, bool fromZero = true)
    {
        if (fromZero)
        {
            ToZero();
        }
        if (horizontalSlide)
        {
            // Stopping the earlier coroutine keeps two loops from writing the same axis at once.
            if (coroutineX != null)
            {
                StopCoroutine(coroutineX);
            }
            // When both axes slide, only the vertical coroutine gets the callback, so it fires
            // once.
            coroutineX = SlideInX(slideInElement, verticalSlide ? null : Callback);
            StartCoroutine(coroutineX);
        }
        else
        {
            // An axis that does not animate is set at once: the full target on one axis and zero
            // on the other.
            slideInElement.sizeDelta = new Vector2(targetSize.x, 0);
        }
        if (verticalSlide)
        {
            if (coroutineY != null)
            {
                StopCoroutine(coroutineY);
            }
            coroutineY = SlideInY(slideInElement, Callback);
            StartCoroutine(coroutineY);
        }
        else
        {
            slideInElement.sizeDelta = new Vector2(0, targetSize.y);
        }
    }

    private IEnumerator SlideInX(RectTransform tr, System.Action Callback)
    {
        float range = 0.995f;
        float tmp = 0;
        // Progress grows by frame time times speed; with speed 2 at 60 fps it adds about 0.033 per
        // frame and passes the threshold after about 30 frames, half a second.
        while (tmp < range)
        {
            tmp += Time.deltaTime * speed;
            tr.sizeDelta = new Vector2(sizeByTime.Evaluate(tmp) * targetSize.x, tr.sizeDelta.y);
            yield return null;
        }
        // Snaps to the exact target, because the loop stops just short of 1 and the curve value
        // there need not be 1.
        tr.sizeDelta = targetSize;
        if (Callback != null)
        {
            Callback();
        }
        // Clearing the field marks that no horizontal slide is running.
        coroutineX = null;
    }

    private IEnumerator SlideInY(RectTransform tr, System.Action Callback)
    {
        float range = 0.9995f;
        float tmp = 0;
        while (tmp < range)
        {
            tmp += Time.deltaTime * speed;
            tr.sizeDelta = new Vector2(tr.sizeDelta.x, sizeByTime.Evaluate(tmp) * targetSize.y);
            yield return null;
        }
        tr.sizeDelta = targetSize;
        if (Callback != null)
        {
            Callback();
        }
        coroutineY = null;
    }
}
