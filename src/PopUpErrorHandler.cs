using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The error popup: a title, a message and one button, whose click runs (once) the actions added to
/// onErrorActionClick.
/// </summary>
public class PopUpErrorHandler : MonoBehaviour
{
	public delegate void OnErrorActionClick();

	public static OnErrorActionClick onErrorActionClick;
	public static PopUpErrorHandler instance;

	[Header("Popup"), SerializeField] private GameObject popupObject;
	[SerializeField] private UITextLocalized title;
	[SerializeField] private UITextLocalized text;
	[SerializeField] private Button btn;
	[SerializeField] private UITextLocalized btnText;

	void Awake()
	{
		instance = this;
		btn.onClick.AddListener(BtnClick);
		popupObject.SetActive(false);
	}

	public void ShowErrorMessage(string title, string message, string buttonLabel)
	{
		this.title.RefreshText(title);
		text.RefreshText(message);
		btnText.RefreshText(buttonLabel);
		popupObject.SetActive(true);
	}

	void BtnClick()
	{
		popupObject.SetActive(false);
		OnErrorActionClick actions = onErrorActionClick;
		onErrorActionClick = null;
		if (actions != null)
		{
			actions();
		}
	}

	/// <summary>
	/// A lost connection restarts the game from the Start scene.
	/// </summary>
	public static void OnConnectionErrorActionClick()
	{
		StartManager.RestartApplication();
	}
}
