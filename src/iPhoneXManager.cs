/*
 * Holds a RectTransform reference set on the component; Awake does nothing.
 */
using UnityEngine;

public class iPhoneXManager : MonoBehaviour
{
    public RectTransform myRactTransform;
    public void Awake()
    {
    }
}
