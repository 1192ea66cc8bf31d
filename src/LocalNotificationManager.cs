/*
 * Logs incoming Firebase cloud messages while this component exists and schedules local
 * notifications whose body is a localized text. Each scheduled request's identifier is saved in
 * PlayerPrefs under the localization key used for its text.
 */
using SA.CrossPlatform.Notifications;
using SA.Foundation.Utility;
using UnityEngine;

public class LocalNotificationManager : MonoBehaviour
{

    private void Start()
    {
        SA.FirebaseWrapper.FirebaseWrapper.Instance.Messaging.OnCloudMessageReceived += NewMessageHandler;
        
    }

    private void OnDestroy()
    {
        // Unsubscribes the handler added in Start, so the messaging instance holds no handler for
        // a destroyed component.
        SA.FirebaseWrapper.FirebaseWrapper.Instance.Messaging.OnCloudMessageReceived -= NewMessageHandler;
    }

    private void NewMessageHandler (Firebase.Messaging.FirebaseMessage obj) {
        
        Debug.Log("New message received");
    }

    public static void SetLocalNotification(string mex, long time)
    {
        var notification    = new UM_Notification();

        notification.SetTitle("MXGP Motocross Rush");
        notification.SetBody(LocalizedString.GetText(mex));
        notification.SetIcon("notification_icon.png");
        notification.SetSound("notification_sound.wav");

        // The notification fires after the given interval, not at a fixed point in time.
        UM_iNotificationTrigger trigger     = new UM_TimeIntervalNotificationTrigger(time);
        UM_NotificationRequest request      = new UM_NotificationRequest(SA_IdFactory.NextId, notification, trigger);

        UM_NotificationCenter.Client.AddNotificationRequest(request, (result) => {

            var id = request.Identifier;

            // A later request made with the same key overwrites the saved identifier.
            PlayerPrefs.SetInt(mex, id);
        });
    }


}
