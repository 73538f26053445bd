/*
 * Exposes the S3 statistics user name, mail and log and CloudFront prefixes as writable static
 * strings initialised from project resources.
 */
using TorbeRo.S3Client.Properties;

public static class StatsDefaults {
  public static string StatUserName = Resources.strS3StatUserName;
  public static string StatUserMail = Resources.strS3StatUserMail;
  public static string StatLogPrefix = Resources.strS3StatLogPrefix;
  public static string StatCloudFrontPrefix = Resources.strS3StatCloudFrontPrefix;
}
