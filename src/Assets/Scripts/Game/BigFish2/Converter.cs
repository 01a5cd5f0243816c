/*
 * Packs a DateTime's calendar fields into one ulong and unpacks them: year in bits 48-63, month at
 * 40, day at 32, hour in a 16-bit slot at 16, minute at 8, second at 0.
 */
using System;

namespace ElmeMex.Game.BigFish2
{
	public class Converter
	{
		public Converter()
		{
		}

		public static DateTime GetDateTime(ulong datetime)
		{
			DateTime ret;
			try
			{
				// Each field is shifted down to its slot and masked, e.g. month 3 was stored as 3
				// << 40, so >> 40 & 0xff gives 3 back.
				int year = (int)((datetime >> 48) & 0xffff);
				int month = (int)((datetime >> 40) & 0xff);
				int day = (int)((datetime >> 32) & 0xff);
				int hour = (int)((datetime >> 16) & 0xffff);
				int minute = (int)((datetime >> 8) & 0xff);
				int second = (int)((datetime >> 0) & 0xff);

				// Out-of-range fields such as month 0 make this constructor throw, and the catch
				// then returns default(DateTime).
				ret = new DateTime(year, month, day, hour, minute, second);
			}
			catch (System.Exception)
			{
				ret = new DateTime();
			}
			return ret;
		}

		public static ulong GetUlong(DateTime datetime)
		{
			ulong datetimeUlong = 0;
			datetimeUlong += ((ulong)datetime.Year) << 48;
			datetimeUlong += ((ulong)datetime.Month) << 40;
			datetimeUlong += ((ulong)datetime.Day) << 32;
			datetimeUlong += ((ulong)datetime.Hour) << 16;
			datetimeUlong += ((ulong)datetime.Minute) << 8;
			datetimeUlong += ((ulong)datetime.Second) << 0;

			return datetimeUlong;
		}
	}
}
