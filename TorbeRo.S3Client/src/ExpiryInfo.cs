/*
 * Parses an expiry condition of the form name=flag=value into either a never-expires result or a
 * UTC expiry time. Any other shape throws a plain Exception whose text quotes the input.
 */
using System;
using TorbeRo.S3Client.Properties;

public class ExpiryInfo
{
    private bool neverExpires;
    private DateTime expiresAt;

    public bool NeverExpires
    {
        get { return neverExpires; }
        private set { neverExpires = value; }
    }

    public DateTime ExpiresAt
    {
        get { return expiresAt; }
        private set { expiresAt = value; }
    }

    public static ExpiryInfo Parse(string value)
    {
        ExpiryInfo result = new ExpiryInfo();

        string message = Resources.strBucketAccessCondition + value;

        string[] parts = value.Split(new char[] { '=' });
        if (parts.Length < 2)
            throw new Exception(message);

        if (parts[0] != Resources.strAccessSplit)
            throw new Exception(message);

        // Only the start of the second part is compared, so text after the flag is accepted.
        if (parts[1].StartsWith(Resources.strAccessConditionFalse))
        {
            result.NeverExpires = true;
            return result;
        }
        else if (parts[1].StartsWith(Resources.strAccessConditionTrue))
        {
            String date = parts[2];
            // Drops the first and last characters of the third part before parsing and converting
            // to UTC; for example, a 12-character value keeps its middle 10.
            date = date.Substring(1, date.Length - 2);
            result.NeverExpires = false;
            result.ExpiresAt = DateTime.Parse(date).ToUniversalTime();
            return result;
        }


        throw new Exception(message);
    }
}
