/*
 * Exception for a failed distribution change, with a factory that picks the exception type from an
 * error split into parts.
 */
using System;
using System.Reflection;
using App.Strings;

namespace TorbeRo.S3Client.CloudFront
{
  [Obfuscation(ApplyToMembers = false)]
  public class DistributionChangeException : Exception
  {
    public DistributionChangeException(string message) : base(message) { }

    public static Exception CreateFromErrors(string[] parts)
    {
      // Part 0 is the message; part 1, when present, is compared with a string-table code that
      // selects NotSignedInCloudFrontException. An empty array throws at parts[0].
      if (2 > parts.Length)
        return new DistributionChangeException(parts[0]);
      if (parts[1] == Messages.StringTable.GetString266())
        return new NotSignedInCloudFrontException(parts[0]);
      return new DistributionChangeException(parts[0]);
    }
  }
}
