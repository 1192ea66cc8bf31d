/*
 * Opens the store page held in androidId through the platform's URL handler.
 */
using UnityEngine;

public class NativeReviewRequest
{
    public static string androidId = "https://play.google.com/store/apps/details?id=com.example.racinggame";
    
    public static void RequestReview()
    {
        Application.OpenURL(androidId);
    }
}
