// Stand-in for the device and account settings that the service stand-ins read (who is signed in, ads, store, locale).
using System;
using UnityEngine;

namespace Stubs
{
	/// <summary>
	/// Settings the host and tests set. Every field goes back to its default on EngineHost.onReset.
	/// Defaults for the example come from env vars PLAYER_ID, PLAYER_NAME, SIGNIN_REFUSES=1, ADS_FAIL=1.
	/// </summary>
	public static class ServiceSettings
	{
		public static string playerId;
		public static string playerName;
		public static bool signInRefuses;
		public static bool adsFailToLoad;
		/// <summary>Only a test may set it: a purchase is then paid (and still refused by the receipt validator).</summary>
		public static bool storePays;
		public static string countryCode;
		public static bool facebookInstalled;

		static ServiceSettings()
		{
			SetDefaults();
			// Anything set differs from a default only after this ran, so hooking here covers every reset.
			EngineHost.onReset += SetDefaults;
		}

		static void SetDefaults()
		{
			playerId = Env("PLAYER_ID") ?? "local-player";
			playerName = Env("PLAYER_NAME") ?? "Player";
			signInRefuses = Env("SIGNIN_REFUSES") == "1";
			adsFailToLoad = Env("ADS_FAIL") == "1";
			storePays = false;
			countryCode = "US";
			facebookInstalled = false;
		}

		static string Env(string name)
		{
			string value = Environment.GetEnvironmentVariable(name);
			return string.IsNullOrEmpty(value) ? null : value;
		}
	}
}
