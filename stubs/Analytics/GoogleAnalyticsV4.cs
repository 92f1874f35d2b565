// Stand-in for Google Analytics for Unity (GoogleAnalyticsV4): records the screens and events it is given.
using System.Collections.Generic;
using UnityEngine;

/// <summary>Always available (no scene object needed); the instance clears on EngineHost.onReset.</summary>
public class GoogleAnalyticsV4
{
	public class Hit
	{
		/// <summary>The screen title for LogScreen; null for an event.</summary>
		public string screen;
		public string category;
		public string action;
		public string label;
		public long value;
		public bool dispatched;
	}

	static GoogleAnalyticsV4 s_instance;

	/// <summary>Everything logged, in order.</summary>
	public readonly List<Hit> hits = new List<Hit>();

	static GoogleAnalyticsV4()
	{
		EngineHost.onReset += () => s_instance = null;
	}

	public static GoogleAnalyticsV4 getInstance()
	{
		if (s_instance == null)
		{
			s_instance = new GoogleAnalyticsV4();
		}
		return s_instance;
	}

	public void LogScreen(string title)
	{
		hits.Add(new Hit { screen = title });
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		hits.Add(new Hit { category = eventCategory, action = eventAction, label = eventLabel, value = value });
	}

	/// <summary>Marks every hit logged so far as sent.</summary>
	public void DispatchHits()
	{
		foreach (Hit hit in hits)
		{
			hit.dispatched = true;
		}
	}
}
