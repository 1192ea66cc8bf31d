using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpinWheel : MonoBehaviour
{
    #region Variables
    [SerializeField]
    private Vector2 time = new Vector2(1, 4);
    [SerializeField]
    private List<AnimationCurve> animationCurves;
    private float anglePerItem;
    private float randomTime;
    private int prizeIndex;
    private IEnumerator spin; 
    #endregion

    public bool Spinning
    {
        get => spin != null;
    }

    public void SetPrizes(List<SpinAndWinPrize> prizeList)
    {
        // The prizes are not rebuilt while the wheel is turning.
        if (Spinning)
        {
            return;
        }

        // Children 0 and 1 are kept, with child 1 as the first slot template; later slots are
        // destroyed before rebuilding.
        for (int i = transform.childCount - 1; i >= 2; i--)
        {
            Destroy(transform.GetChild(i).gameObject);
        }

        // Slots are spaced evenly, for example 8 prizes give 45 degrees each.
        anglePerItem = 360f / prizeList.Count;
        prizeList[0].SetGraphic(transform.GetChild(1).gameObject);
        Vector2 prizeSize = prizeList[0].go.GetComponent<RectTransform>().sizeDelta;

        Vector3 rotation = transform.GetChild(1).localRotation.eulerAngles;
        for (int i = 1; i < prizeList.Count; i++)
        {   
            GameObject clone = UtilClass.InstantiateAsChild(prizeList[0].go, transform);

            clone.GetComponent<RectTransform>().sizeDelta = prizeSize;
            // Each clone is rotated back by i slots from the template's own rotation.
            clone.transform.localRotation = Quaternion.Euler(-Vector3.forward * anglePerItem * i + rotation);
            clone.transform.localPosition = Vector3.zero;
            prizeList[i].SetGraphic(clone);
        }
    }

    public void SpinAndWin(int prize, System.Action callback)
    {
        if (Spinning)
        { 
            return;
        }

        // Rounded, so the spin is a whole number of rounds from 1 to 4 with the default range.
        randomTime = Mathf.Round(Random.Range(time.x, time.y));
        prizeIndex = prize;

        //this is the code used to adjust the angle of rotation so the wheel ends up at the correct angle dependent on the item it lands on.
        float maxAngle = -360 * 2 * randomTime + prizeIndex * anglePerItem; // this sets the new angle

        spin = SpinCoroutine((5 * randomTime), maxAngle, callback);
        StartCoroutine(spin);
    }

    private IEnumerator SpinCoroutine(float time, float maxAngle, System.Action callback)
    {
        float timer = 0;
        float startAngle = transform.eulerAngles.z;
        // Subtracting the start angle makes the final absolute angle maxAngle wherever the wheel
        // was resting.
        maxAngle -= startAngle;

        //used to create an animation for the spin using an AnimationCurve. You can customize the spin of the wheel by altering the values in the AnimationCurve.
        int animationCurveNumber = Random.Range(0, animationCurves.Count);
        Debug.Log("[SPIN WHEEL] Animation Curve No. : " + animationCurveNumber);

        while (timer < time)
        {
            //to calculate rotation
            float angle = maxAngle * animationCurves[animationCurveNumber].Evaluate(timer / time);
            transform.eulerAngles = new Vector3(0, 0, angle + startAngle);

            timer += Time.deltaTime;
            yield return 0;
        }

        // Snaps to the exact end angle, because the loop stops before the curve reaches 1.
        transform.eulerAngles = new Vector3(0, 0, maxAngle + startAngle);
        Debug.Log("[SPIN WHEEL] Prize: " + prizeIndex);

        if (callback != null)
        {
            callback();
        }

        // Cleared after the callback, so SetPrizes and SpinAndWin called from inside the callback
        // are still ignored.
        spin = null;
    }
}
