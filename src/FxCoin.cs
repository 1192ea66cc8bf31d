/*
 * Animates a coin effect that starts at zero scale and ends by destroying itself, all in one
 * coroutine. The target is looked up once in Start through FxManager.GetCoinTarget. The coin first
 * grows toward scale 2 while drifting to the FxManager's position and spinning. It then flies to
 * the target while shrinking back to scale 1, and finally fades its Image alpha and scale out.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FxCoin : MonoBehaviour
{
    [SerializeField] private Image image;
    [SerializeField] private CurrencyType currencyType;
    [SerializeField] private Vector3 transformRotation;

    /// <summary>
    /// SmoothDamp velocity kept between frames and across both movement loops, so the flight to the
    /// target starts with the speed left over from the drift.
    /// </summary>
    private Vector3 moveVel;

    private void Start()
    {
        transform.localScale = Vector3.zero;
        StartCoroutine(ToTarget(FxManager.GetCoinTarget(currencyType)));
    }

    private IEnumerator ToTarget(Transform target)
    {
        // Lerp only approaches 2, so the loop stops at 1.95 and the next step snaps to exactly 2;
        // at 60 fps each frame closes about 10% of the remaining gap (deltaTime 0.0167 × 6).
        while (transform.localScale.x < 1.95f)
        {
        	transform.position = Vector3.SmoothDamp(transform.position, FxManager.Singleton.transform.position, ref moveVel, 0.5f);
        	transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one * 2, Time.deltaTime * 6);
            transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles + transformRotation * Time.deltaTime * 400);
            yield return CoroutineOptimization.WaitEndFrame;
        }
		transform.localScale = Vector3.one * 2;
        // SmoothDamp also never lands exactly, so arrival means being within 0.5 units of the
        // target.
        while (Vector3.Distance(transform.position, target.position) > 0.5f)
        {
			transform.position = Vector3.SmoothDamp(transform.position, target.position, ref moveVel, 0.2f);
			transform.localScale = Vector3.Lerp(transform.localScale, Vector3.one, Time.deltaTime * 10);
			transform.rotation = Quaternion.Euler(Vector3.Lerp(transform.rotation.eulerAngles, Vector3.zero, Time.deltaTime * 400));
            yield return CoroutineOptimization.WaitEndFrame;
        }
        // Alpha drops by 5 per second, so a fully opaque image fades in about 0.2 seconds.
        while(image.color.a > 0)
        {
            image.color = new Color(image.color.r, image.color.g, image.color.b, image.color.a - Time.deltaTime * 5);
            transform.localScale = Vector3.Lerp(transform.localScale, Vector3.zero, Time.deltaTime * 5);
            yield return CoroutineOptimization.WaitEndFrame;
        }
        Destroy(gameObject);
    }
}
