using System;
using System.Globalization;

/// <summary>
/// Time helpers. Game times are Unix times in whole seconds (UTC); GetCurrentTimeInMs is the same
/// clock in milliseconds.
/// </summary>
public static class DateTimeUtils
{
	private const int SecondsInDay = 86400;

	private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

	public static int GetCurrentTime()
	{
		return DateTimeToUnixTime(DateTime.UtcNow);
	}

	public static long GetCurrentTimeInMs()
	{
		return (long)(DateTime.UtcNow - UnixEpoch).TotalMilliseconds;
	}

	/// <summary>
	/// The UTC date and time of a Unix time.
	/// </summary>
	public static DateTime UnixTimeToDateTime(int unixTime)
	{
		return UnixEpoch.AddSeconds(unixTime);
	}

	/// <summary>
	/// Unix time of a date; a date of unspecified kind counts as UTC.
	/// </summary>
	public static int DateTimeToUnixTime(DateTime dateTime)
	{
		if (dateTime.Kind == DateTimeKind.Local)
		{
			dateTime = dateTime.ToUniversalTime();
		}
		return (int)(dateTime - UnixEpoch).TotalSeconds;
	}

	/// <summary>
	/// The Unix time shifted by the device's UTC offset at that moment, so that reading it as UTC
	/// gives the local clock time.
	/// </summary>
	public static int UnixTimeToLocalTime(int unixTime)
	{
		TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(UnixTimeToDateTime(unixTime));
		return unixTime + (int)offset.TotalSeconds;
	}

	/// <summary>
	/// A date string from the server ("2019-07-01 10:00:00", ISO 8601...) read as UTC, as a Unix
	/// time; 0 when it is empty or cannot be read.
	/// </summary>
	public static int ParceDateString(string date)
	{
		DateTime result;
		if (!string.IsNullOrEmpty(date) && DateTime.TryParse(date, CultureInfo.InvariantCulture,
			DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out result))
		{
			return DateTimeToUnixTime(DateTime.SpecifyKind(result, DateTimeKind.Utc));
		}
		return 0;
	}

	/// <summary>
	/// A date written as the number yyyyMMdd (20190701); the Unix epoch when it is not a date.
	/// </summary>
	public static DateTime ParseIntDate(int date)
	{
		DateTime result;
		if (DateTime.TryParseExact(date.ToString(CultureInfo.InvariantCulture), "yyyyMMdd", CultureInfo.InvariantCulture,
			DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out result))
		{
			return DateTime.SpecifyKind(result, DateTimeKind.Utc);
		}
		return UnixEpoch;
	}

	/// <summary>
	/// Whether the device's clock is in that part of the day: morning 6-12, day 12-18, evening
	/// 18-23, night 23-6.
	/// </summary>
	public static bool IsTimeOfDay(TimeOfDay timeOfDay)
	{
		int hour = DateTime.Now.Hour;
		switch (timeOfDay)
		{
			case TimeOfDay.Morning:
				return hour >= 6 && hour < 12;
			case TimeOfDay.Day:
				return hour >= 12 && hour < 18;
			case TimeOfDay.Evening:
				return hour >= 18 && hour < 23;
			case TimeOfDay.Night:
				return hour >= 23 || hour < 6;
			default:
				return false;
		}
	}

	/// <summary>
	/// Whether the whole days passed since startTime are from minDay to maxDay, both included.
	/// </summary>
	public static bool IsTimeBetweenDays(int startTime, int minDay, int maxDay)
	{
		int days = (GetCurrentTime() - startTime) / SecondsInDay;
		return days >= minDay && days <= maxDay;
	}

	/// <summary>
	/// Formats a duration in seconds with the hours, minutes and seconds as arguments 0, 1 and 2
	/// (hours include whole days).
	/// </summary>
	public static string GetFormattedString(string format, int seconds)
	{
		TimeSpan span = TimeSpan.FromSeconds(Math.Max(0, seconds));
		return string.Format(format, (int)span.TotalHours, span.Minutes, span.Seconds);
	}
}
