/*
 * Static helpers for DateTime values. Each Get method returns tarTime minus resTime in its unit as
 * a fractional total, which is negative when tarTime is earlier. TimeCover and CoverTime convert
 * to and from the yyyy-MM-dd_H:mm:ss text form.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 时间工具类
/// </summary>
public class TimeTools{
	#region 获取时间差
	/// <summary>
	/// 获取两个时间的差值
	/// </summary>
	/// <param name="resTime">参照时间</param>
	/// <param name="tarTime">目标时间</param>
	/// <returns></returns>
	public static double GetDays(DateTime resTime, DateTime tarTime){
		// For example, resTime 10:00 and tarTime 22:00 on the same day give 0.5 days.
		TimeSpan ts = tarTime.Subtract(resTime);
		return ts.TotalDays;
	}
	public static double GetHours(DateTime resTime, DateTime tarTime){
		TimeSpan ts = tarTime.Subtract(resTime);
		return ts.TotalHours;
	}
	public static double GetMinutes(DateTime resTime, DateTime tarTime){
		TimeSpan ts = tarTime.Subtract(resTime);
		return ts.TotalMinutes;
	}
	public static double GetSeconds(DateTime resTime, DateTime tarTime){
		TimeSpan ts = tarTime.Subtract(resTime);
		return ts.TotalSeconds;
	}
	#endregion
	
	#region 更改时间
	/// <summary>
	/// 增加分钟
	/// </summary>
	/// <param name="minutes"></param>
	public static DateTime AddMinutes(DateTime resTime, double minutes){
        return resTime.AddMinutes(minutes);
	}

	public static DateTime AddSeconds(DateTime resTime, double seconds){
        return resTime.AddSeconds(seconds);
	}
	#endregion
	
	#region 时间转换
	public static DateTime TimeCover(string strtime) {
        // ParseExact throws a FormatException unless the string matches the pattern exactly; H
        // accepts hours written with one or two digits.
        return DateTime.ParseExact(strtime, "yyyy-MM-dd_H:mm:ss", CultureInfo.CurrentCulture);
    }

    public static string CoverTime(DateTime systime) {
        return string.Format("{0:yyyy-MM-dd_H:mm:ss}", systime);
    }

    #endregion
}
