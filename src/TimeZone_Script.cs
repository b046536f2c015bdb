using UnityEngine;
using System;
using System.Collections;
using System.Globalization;
using LitJson;

public class TimeZone_Script {

	// Address of the time service; runs and tests point it at the loopback stand-in.
	public static string URL_TIME = "http://worldtimeapi.org/api/timezone/Etc/UTC";

	// MinValue until the service has given a date.
	public static DateTime current_date = DateTime.MinValue;

	/// <summary>
	/// Asks the service for the date, which it answers as JSON with a "datetime" field, e.g.
	/// {"datetime":"2024-05-01T08:30:00+00:00"}; the clock time is kept as given. No answer or a
	/// bad one leaves MinValue.
	/// </summary>
	public static IEnumerator getTime()
	{
		current_date = DateTime.MinValue;
		WWW www = new WWW(URL_TIME);
		yield return www;
		if(www.error == null)
		{
			try
			{
				JsonData data = JsonMapper.ToObject(www.text);
				current_date = DateTimeOffset.Parse((string)data["datetime"], CultureInfo.InvariantCulture).DateTime;
			}
			catch(Exception e)
			{
				Debug.Log("TimeZone_Script: " + e.Message);
			}
		}
		else
		{
			Debug.Log("TimeZone_Script: " + www.error);
		}
	}
}
