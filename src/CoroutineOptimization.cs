/*
 * Caches one instance of each common coroutine yield instruction so that coroutines can yield a
 * shared object instead of building a new WaitForEndOfFrame, WaitForFixedUpdate or WaitForSeconds
 * for every wait. The fields are created once, when the class is first used, and the properties
 * only return them.
 */
using UnityEngine;

public static class CoroutineOptimization
{
    private static WaitForEndOfFrame waitEndFrame = new WaitForEndOfFrame();
    private static WaitForFixedUpdate waitFixedUpdate = new WaitForFixedUpdate();
    /// <summary>
    /// Each delay is fixed when the object is created. The digits in a name are the seconds with
    /// the decimal point removed, so WaitSeconds001 waits 0.01 s and WaitSeconds11 waits 1.1 s.
    /// </summary>
    private static WaitForSeconds waitSeconds001 = new WaitForSeconds(0.01f);
    private static WaitForSeconds waitSeconds01 = new WaitForSeconds(0.1f);
    private static WaitForSeconds waitSeconds02 = new WaitForSeconds(0.2f);
    private static WaitForSeconds waitSeconds05 = new WaitForSeconds(0.5f);
    private static WaitForSeconds waitSeconds1 = new WaitForSeconds(1);
    private static WaitForSeconds waitSeconds11 = new WaitForSeconds(1.1f);
    private static WaitForSeconds waitSeconds2 = new WaitForSeconds(2);
    private static WaitForSeconds waitSeconds3 = new WaitForSeconds(3);
    private static WaitForSeconds waitSeconds4 = new WaitForSeconds(4);
    private static WaitForSeconds waitSeconds60 = new WaitForSeconds(60);

    /// <summary>
    /// Each getter returns the same object on every call.
    /// </summary>
    public static WaitForEndOfFrame WaitEndFrame => waitEndFrame;
    public static WaitForFixedUpdate WaitFixedUpdate => waitFixedUpdate;
    public static WaitForSeconds WaitSeconds001 => waitSeconds001;
    public static WaitForSeconds WaitSeconds01 => waitSeconds01;
    public static WaitForSeconds WaitSeconds02 => waitSeconds02;
    public static WaitForSeconds WaitSeconds05 => waitSeconds05;
    public static WaitForSeconds WaitSeconds1 => waitSeconds1;
    public static WaitForSeconds WaitSeconds11 => waitSeconds11;
    public static WaitForSeconds WaitSeconds2 => waitSeconds2;
    public static WaitForSeconds WaitSeconds3 => waitSeconds3;
    public static WaitForSeconds WaitSeconds4 => waitSeconds4;
    public static WaitForSeconds WaitSeconds60 => waitSeconds60;
}
