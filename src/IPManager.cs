/*
 * Adds the current tick count as a query parameter, so each request URL is different.
 */
using System;

public class IPManager : PgSingleton<IPManager>
{
	public static string Unique( string p )
	{
		return p + "?t=" + DateTime.Now.Ticks;
	}
}
