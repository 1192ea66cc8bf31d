/*
 * Shows the pop-up that asks the player to allow push notifications and records the answer in
 * PlayerPrefs. showPopUp1 fills the pop-up with localization keys and wires its two buttons. ok1
 * stores the registration flag and starts registration through PushNotificationManager.Instance,
 * while no1 stores the postpone flag. The four static properties read and write PlayerPrefs ints,
 * which read as 0 until first set.
 */
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.UI;

public class PushPopUpManager : MonoBehaviour
{
    public GameObject pushPopup;
    public UITextLocalized lblTitle;
    public UITextLocalized lblMessage;
    public UITextLocalized lblBtn1;
    public UITextLocalized lblBtn2;
    public Button btn1;
    public Button btn2;

    public GameObject close;
    public static bool wasFreecoin = false;

    public static PushPopUpManager Instance = null;

    public static int isRegisteredForPush
    {
        get => PlayerPrefs.GetInt("isRegisteredForPush");
        set => PlayerPrefs.SetInt("isRegisteredForPush", value);
    }

    public static int posticipatePushMessage
    {
        get => PlayerPrefs.GetInt("posticipatePushMessage");
        set => PlayerPrefs.SetInt("posticipatePushMessage", value);
    }

    public static int freeForPush
    {
        get => PlayerPrefs.GetInt("freeForPush");
        set => PlayerPrefs.SetInt("freeForPush", value);
    }

    public static int tournamentForPush
    {
        get => PlayerPrefs.GetInt("tournamentForPush");
        set => PlayerPrefs.SetInt("tournamentForPush", value);
    }

    public void Start()
    {
        Instance = this;
    }

    public void showPushMessage()
    {
        showPopUp1();
    }

    public void showPopUp1()
    {
        freeForPush = 0;
        tournamentForPush = 0;
        lblTitle.loc_Text = "lbl_push1_title";
        lblMessage.loc_Text = "lbl_push1_msg";

        lblBtn1.loc_Text = "lbl_push1_btn1";
        lblBtn2.loc_Text = "lbl_push1_btn2";

        // Listeners are cleared before being added so that opening the pop-up again does not stack
        // handlers and run ok1 or no1 twice per click.
        btn1.onClick.RemoveAllListeners();
        btn2.onClick.RemoveAllListeners();
        btn1.onClick.AddListener(() => ok1());
        btn2.onClick.AddListener(() => no1());
        // The close button is hidden, so the pop-up ends only through one of the two buttons.
        close.SetActive(false);

        pushPopup.SetActive(true);
    }

    public void ok1()
    {
        FirebaseAnalytics.LogEvent("push_notification_granted");
        pushPopup.SetActive(false);
        isRegisteredForPush = 1;
        PushNotificationManager.Instance.RegisterForPush();
    }

    public void no1()
    {
        pushPopup.SetActive(false);
        posticipatePushMessage = 1;
    }
}
