/*
 * Registers this device's Firebase messaging token with PlayFab for Android push notifications and
 * logs the outcome. RegisterForPush builds the request from FirebaseMessagingWrapper.tokenHolder
 * and asks PlayFab to send a confirmation push; OnPfAndroidReg and OnPfFail only log.
 * OnMessageReceived turns an incoming message into the text kept in lastMsg. The static Instance
 * is set in Start, so callers such as the push pop-up can use it only after Start has run.
 */
using Firebase;
using Firebase.Analytics;
using Firebase.Messaging;
using PlayFab;
using PlayFab.ClientModels;
using SA.FirebaseWrapper;
using UnityEngine;

public class PushNotificationManager : Singleton<PushNotificationManager>
{
    private static string hexToken;
    public string lastMsg;

    public static PushNotificationManager Instance;
    private bool tokenSent = true;

    // Start is called before the first frame update
    private void Start()
    {
        Instance = this;
    }

    public void RegisterForPush()
    {
        var request = new AndroidDevicePushNotificationRegistrationRequest
                      {
                          DeviceToken = FirebaseMessagingWrapper.tokenHolder, SendPushNotificationConfirmation = true,
                          ConfirmationMessage = "Push notifications registered successfully"
                      };
        PlayFabClientAPI.AndroidDevicePushNotificationRegistration(request, OnPfAndroidReg, OnPfFail);
    }

    private void OnPfFail(PlayFabError error)
    {
        Debug.Log("PlayFab: api error: " + error.GenerateErrorReport());
    }

    private void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {
        Debug.Log("PlayFab: Received a new message from: " + e.Message.From);
        // lastMsg is rebuilt for each message: first a line with the data serialized as JSON, then
        // title and body lines if a notification is present; with neither, it stays empty.
        lastMsg = string.Empty;
        if (e.Message.Data != null)
        {
            lastMsg += "DATA: " + PlayFab.Json.JsonWrapper.SerializeObject(e.Message.Data) + "\n";
            Debug.Log("PlayFab: Received a message with data:");
            foreach (var item in e.Message.Data)
            {
                Debug.Log("PlayFab data element: " + item.Key + "," + item.Value);
            }
        }

        if (e.Message.Notification != null)
        {
            Debug.Log("PlayFab: Received a notification:");
            lastMsg += "TITLE: " + e.Message.Notification.Title + "\n";
            lastMsg += "BODY: " + e.Message.Notification.Body + "\n";
        }
    }

    private void OnPfAndroidReg(AndroidDevicePushNotificationRegistrationResult result)
    {
        Debug.Log("PlayFab: Push Registration Successful");
    }
}
