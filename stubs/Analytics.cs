// Plain stand-ins for the Google Analytics and Flurry plug-ins, not the plug-ins themselves: each
// prints the hit it would send, with its fields.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HitBuilder<T> where T : HitBuilder<T>
{
	Dictionary<string, object> fields = new Dictionary<string, object>();

	protected T Set(string field, object value)
	{
		fields[field] = value;
		return (T)this;
	}

	public T SetCampaignName(string campaignName) { return Set("campaignName", campaignName); }
	public T SetCampaignSource(string campaignSource) { return Set("campaignSource", campaignSource); }
	public T SetCampaignMedium(string campaignMedium) { return Set("campaignMedium", campaignMedium); }
	public T SetCampaignContent(string campaignContent) { return Set("campaignContent", campaignContent); }

	public override string ToString()
	{
		return string.Join(", ", fields.Select(field => field.Key + "=" + field.Value));
	}
}

public class TimingHitBuilder : HitBuilder<TimingHitBuilder>
{
	public TimingHitBuilder SetTimingCategory(string timingCategory) { return Set("timingCategory", timingCategory); }
	public TimingHitBuilder SetTimingInterval(long timingInterval) { return Set("timingInterval", timingInterval); }
}

public class EventHitBuilder : HitBuilder<EventHitBuilder>
{
	public EventHitBuilder SetEventCategory(string eventCategory) { return Set("eventCategory", eventCategory); }
	public EventHitBuilder SetEventAction(string eventAction) { return Set("eventAction", eventAction); }
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public void LogTiming(TimingHitBuilder builder) { Console.WriteLine("Google Analytics timing: " + builder); }
	public void LogEvent(EventHitBuilder builder) { Console.WriteLine("Google Analytics event: " + builder); }
}

public class FlurryAnalytics
{
	static FlurryAnalytics instance = new FlurryAnalytics();
	// The timed events that are running, with the time each began.
	Dictionary<string, float> timedEvents = new Dictionary<string, float>();

	public static FlurryAnalytics Instance() { return instance; }

	public void LogEvent(string eventName, Dictionary<string, string> parameters = null, bool isTimed = false)
	{
		Console.WriteLine("Flurry " + (isTimed ? "timed event: " : "event: ") + eventName + Format(parameters));
		if (isTimed)
			timedEvents[eventName] = Time.time;
	}

	public void LogTimedEvent(string eventName, Dictionary<string, string> parameters = null)
	{
		LogEvent(eventName, parameters, true);
	}

	public void EndTimedEvent(string eventName, Dictionary<string, string> parameters = null)
	{
		float start;
		if (timedEvents.Remove(eventName, out start))
			Console.WriteLine("Flurry timed event ended after " + (Time.time - start).ToString("0.0") + " s: " + eventName + Format(parameters));
		else
			Console.WriteLine("Flurry timed event not running: " + eventName);
	}

	static string Format(Dictionary<string, string> parameters)
	{
		return parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
	}
}
