/*
 * Carries a job outcome built only by FromData, since the constructor is private. When
 * fillUserInfo is false, the code is set to a table value that makes the Code getter throw.
 * RawCode reads the field without that check, so InventoryRetrievalJob can detect and replace the
 * value.
 */
using DataReader = JsonObject;
using System;
using System.Globalization;

using App.Strings;

public class JobOutcome
{
	internal const string InvalidMarker = "invalid_marker";

	private string code;

	public string Message { get; set; }

	public DateTime? CreatedOn { get; set; }

	public DateTime? ExpiresOn { get; set; }

	public int RetryCount { get; set; }

	public string Code
	{
		get
		{
			if (code == StringTable.GetString598())
			{
				throw new Exception(StringTable.GetString601());
			}

			return code;
		}
		set
		{
			code = value;
		}
	}

	private JobOutcome() { }

	internal string RawCode()
	{
		return code;
	}

	internal static JobOutcome FromData(DataReader data, bool fillUserInfo)
	{
		var result = new JobOutcome();

		if (data.Contains(StringTable.GetString602()))
		{
			result.Message = data.Get<string>(StringTable.GetString602());
		}

		if (data.Contains(StringTable.GetString603()))
		{
			result.RetryCount = data.Get<int>(StringTable.GetString603());
		}

		// With fillUserInfo true, a missing code key leaves Code null.
		if (fillUserInfo)
		{
			if (data.Contains(StringTable.GetString290()))
			{
				result.Code = data.Get<string>(StringTable.GetString290());
			}
		}
		else
		{
			result.Code = StringTable.GetString598();
		}

		// Both dates are read without a Contains check. A null or empty value leaves the property
		// null; other values are parsed with invariant culture and adjusted to UTC.
		string created = data.Get<string>(StringTable.GetString604());
		if (!String.IsNullOrEmpty(created))
		{
			result.CreatedOn = DateTime.Parse(
				created, DateTimeFormatInfo.InvariantInfo,
				DateTimeStyles.AdjustToUniversal);
		}

		string expires = data.Get<string>(StringTable.GetString605());
		if (!String.IsNullOrEmpty(expires))
		{
			result.ExpiresOn = DateTime.Parse(
				expires, DateTimeFormatInfo.InvariantInfo,
				DateTimeStyles.AdjustToUniversal);
		}

		return result;
	}
}
