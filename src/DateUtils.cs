using System;

/// <summary>
/// Conversions between DateTime and the storable CustomDate, and date differences.
/// </summary>
public static class DateUtils
{
	public static CustomDate DateTime2CustomDate(DateTime date)
	{
		CustomDate customDate = new CustomDate();
		customDate.year = date.Year;
		customDate.month = date.Month;
		customDate.day = date.Day;
		customDate.hour = date.Hour;
		customDate.minute = date.Minute;
		customDate.second = date.Second;
		return customDate;
	}

	/// <summary>
	/// A missing date counts as now.
	/// </summary>
	public static DateTime CustomDate2DateTime(CustomDate customDate)
	{
		if (customDate == null)
		{
			return DateTime.Now;
		}
		return new DateTime(customDate.year, customDate.month, customDate.day, customDate.hour, customDate.minute, customDate.second);
	}

	/// <summary>
	/// Whole hours from b to a, negative when a is earlier.
	/// </summary>
	public static int GetDiffInHours(DateTime a, DateTime b)
	{
		return (int)(a - b).TotalHours;
	}
}
