// Stand-in for the Google Mobile Ads SDK for Unity (GoogleMobileAds.Api): ads load at once (on a later frame) and
// show at once; a rewarded video reports its reward, then closes (a test may have it closed before the reward). Nothing
// reaches the network.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public enum Gender { Unknown, Male, Female }

	public static class MobileAds
	{
		public static void Initialize(string appId) => Debug.Log("[ADS] Initialized");
	}

	/// <summary>An ad request: the targeting the game sets is not kept, as nothing reads it.</summary>
	public class AdRequest
	{
		public class Builder
		{
			public Builder AddKeyword(string keyword) => this;
			public Builder SetGender(Gender gender) => this;
			public Builder SetBirthday(DateTime birthday) => this;
			public Builder TagForChildDirectedTreatment(bool tag) => this;
			public AdRequest Build() => new AdRequest();
		}
	}

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class RewardBasedVideoAd
	{
		public static RewardBasedVideoAd Instance { get; } = new RewardBasedVideoAd();
		/// <summary>For tests: a shown video is closed before its reward, as by a player who skips it.</summary>
		public static bool ClosedBeforeReward;
		bool m_Loaded;

		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;

		public void LoadAd(AdRequest request, string adUnitId) =>
			Engine.Post(() => { m_Loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); });

		public bool IsLoaded() => m_Loaded;

		public void Show()
		{
			if (!m_Loaded) return;
			m_Loaded = false;
			Debug.Log("[ADS] Rewarded video shown");
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			if (!ClosedBeforeReward)
				OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}

	public class InterstitialAd
	{
		bool m_Loaded, m_Destroyed;

		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;

		public InterstitialAd(string adUnitId) { }

		public void LoadAd(AdRequest request) =>
			Engine.Post(() => { if (m_Destroyed) return; m_Loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); });

		public bool IsLoaded() => m_Loaded;

		public void Show()
		{
			if (!m_Loaded) return;
			m_Loaded = false;
			Debug.Log("[ADS] Interstitial shown");
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}

		public void Destroy() { m_Destroyed = true; m_Loaded = false; }
	}
}
