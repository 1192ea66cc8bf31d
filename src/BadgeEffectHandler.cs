using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the queued badges (a reached daily quest or achievement) one after the other, each for showTime seconds.
/// </summary>
public class BadgeEffectHandler : MonoBehaviour
{
	public class BadgeData
	{
		public string name;
		public Sprite icon;
		public string appstore;
		public string playstore;

		public BadgeData(string name, Sprite icon, string appstore = null, string playstore = null)
		{
			this.name = name;
			this.icon = icon;
			this.appstore = appstore;
			this.playstore = playstore;
		}
	}

	public static Queue<BadgeData> badgesToPlay = new Queue<BadgeData>();
	public static Sprite DailyQuestIcon;

	public GameObject badge;
	public Text txtName;
	public Image imgIcon;
	public Sprite dailyQuestIcon;
	public float showTime = 3f;

	float timer;

	void Awake()
	{
		// Publishes the scene's sprite through the static field; it holds the sprite of the last
		// handler that woke.
		DailyQuestIcon = dailyQuestIcon;
		badge.SetActive(false);
	}

	/// <summary>
	/// One badge at a time: the next is taken only on a frame after the last one hid, never on the
	/// same frame.
	/// </summary>
	void Update()
	{
		if (badge.activeSelf)
		{
			// Unscaled time, so a badge still counts down while timeScale pauses or slows the
			// game.
			timer -= Time.unscaledDeltaTime;
			if (timer <= 0)
			{
				badge.SetActive(false);
			}
		}
		else if (badgesToPlay.Count > 0)
		{
			BadgeData data = badgesToPlay.Dequeue();
			txtName.text = LocalizedString.GetText(data.name);
			imgIcon.sprite = data.icon;
			timer = showTime;
			badge.SetActive(true);
		}
	}
}
