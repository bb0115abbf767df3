/*
 * Counts how many Sunday-start week rows a month spans.
 */
using System;

namespace RenneVan
{
	public class CalendarHelper
	{
		public static int GetWeeksInMonth(DateTime date)
		{
			int daysInMonth = DateTime.DaysInMonth(date.Year, date.Month);
			DateTime firstOfMonth = new DateTime(date.Year, date.Month, 1);
			// A 31-day month starting Saturday gives (6 + 31) / 7, which rounds up to 6.
			return (int)Math.Ceiling(((int)firstOfMonth.DayOfWeek + daysInMonth) / 7.0);
		}
	}
}
