/*
 * XML-serializable logging settings whose bucket name is stored without a suffix taken from the
 * string table and has it appended again on output.
 */
using System.Xml.Serialization;
using App.Strings;

/// <summary>
/// Access logging settings of a distribution
/// </summary>
[System.Serializable]
public class LoggingConfig2
{
	#region  Field

	private const string BucketSuffix = ".s3.amazonaws.com";

	private string sBucketName;
	private bool bEnabled;
	private string sPrefix;

	#endregion

	#region Properties

	[XmlElement("Enabled")]
	public bool Enabled
	{
		get { return bEnabled; }
		set { bEnabled = value; }
	}

	[XmlElement("Bucket")]
	public string BucketName
	{
		// The suffix is always appended, so a null stored name yields just the suffix.
		get { return sBucketName + Messages.StringTable.GetString237(); }
		set
		{
			// Cuts at the last occurrence of the suffix, dropping it and anything after it; a
			// value without the suffix is kept whole, and a null value throws here.
			int pos = value.LastIndexOf(Messages.StringTable.GetString237());
			sBucketName = pos == -1 ? value : value.Substring(0, pos);
		}
	}

	[XmlElement("Prefix")]
	public string Prefix
	{
		get { return sPrefix; }
		set { sPrefix = value; }
	}

	/// <summary>
	/// Just S3 bucket name without aws url
	/// </summary>
	[XmlIgnore]
	public string BaseBucket
	{
		get { return sBucketName; }
		set { sBucketName = value; }
	}

	#endregion

	#region Constructor

	public LoggingConfig2()
	{
		// Starting with empty strings makes BucketName yield just the suffix and Prefix empty text
		// instead of null.
		BaseBucket = string.Empty;
		Prefix = string.Empty;
	}

	#endregion
}
