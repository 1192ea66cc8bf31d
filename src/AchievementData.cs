/*
 * Holds an achievement's progress counter and its list of objectives, each objective knowing its
 * parent. Every objective loads its own sprite from Resources when it is built. The first
 * objective built also loads the one locked sprite that all objectives share. An objective can be
 * collected, and can be turned into badge data for display.
 */
using System.Collections.Generic;

using UnityEngine;

public class AchievementData
{
	public int currentValue;
	
	public int subType;

	public List<Objective> objectives;
	
	public AchievementData()
	{
		objectives = new List<Objective>();
	}

	public class Objective
	{
		/// <summary>
		/// Shared by every objective and loaded only once, by whichever constructor call first
		/// finds it null.
		/// </summary>
		public static Sprite iconLocked;

		public int id;

		public string name;

		public string desLocked;

		public string desUnlocked;

		public Sprite icon;

		public int objective;

		public int rew;

		public CurrencyType rew_type;

		public bool collected;

		public AchievementData data;

		public string playstore;
		
		public string appstore;

		public GameObject btnCollect;

		public Objective(AchievementData data, int id, string name, string desLocked, string desUnlocked, int objective, int rew, string rew_type, string icon, string playstore, string appstore)
		{
			this.data = data;
			this.id = id;
			this.name = name;
			this.desLocked = desLocked;
			this.desUnlocked = desUnlocked;
			this.objective = objective;
			this.rew = rew;
			// The reward type arrives as text and is stored as the enum value that UtilClass maps
			// it to.
			this.rew_type = UtilClass.GetCurrencyTypeFromString(rew_type);
			this.icon = Resources.Load<Sprite>("Img/Achievements/" + icon);
			collected = false;
			this.playstore = playstore;
			this.appstore = appstore;
			if (iconLocked == null)
			{
				iconLocked = Resources.Load<Sprite>("Img/Achievements/LockedAchi");
			}
		}
		
		public void Collect()
		{
			// The Unity object bool conversion treats a destroyed button the same as an unassigned
			// one, so either case skips the hide.
			if ((bool)btnCollect)
			{
				btnCollect.gameObject.SetActive(false);
			}
			LoadingManager.Set(true);
			SendPlayfabCollect();
		}
		
		private void SendPlayfabCollect()
		{
		}
		
		public BadgeEffectHandler.BadgeData ToBadgeData()
		{
			// Arguments go in the order name, icon, appstore, playstore.
			return new BadgeEffectHandler.BadgeData(name, icon, appstore, playstore);
		}
	}
}
