/*
 * Maps datacenter enum values to region name strings from the string table and back.
 * ParseDatacenter tests the same three strings that GetRegionName returns for US, US_WEST_1 and
 * EU, so those values round-trip.
 */
using TorbeRo.Base;
using TorbeRo.Client;
using TorbeRo.Client.Options;
using TorbeRo.GoogleClient.Google;
using Strings;

public class DatacenterMapper
{
	public static string GetRegionName(TorbeRo.GoogleClient.Google.Datacenter datacenter)
	{
		switch (datacenter)
		{
		case TorbeRo.GoogleClient.Google.Datacenter.US:
			return StringTable.DecodedText65();
		case TorbeRo.GoogleClient.Google.Datacenter.US_WEST_1:
			return StringTable.DecodedText66();
		case TorbeRo.GoogleClient.Google.Datacenter.EU:
			return StringTable.DecodedText67();
		default:
			// Every other value, including Unknown, gets the fallback string.
			return StringTable.DecodedText68();
		}
	}

	public static TorbeRo.GoogleClient.Google.Datacenter ParseDatacenter(string storageRegion)
	{
		// Null or empty input counts as US, and all comparisons ignore case.
		if (string.IsNullOrEmpty(storageRegion) || string.Compare(storageRegion, StringTable.DecodedText65(), true) == 0)
		{
			return TorbeRo.GoogleClient.Google.Datacenter.US;
		}
		if (string.Compare(storageRegion, StringTable.DecodedText67(), true) == 0)
		{
			return TorbeRo.GoogleClient.Google.Datacenter.EU;
		}
		if (string.Compare(storageRegion, StringTable.DecodedText66(), true) == 0)
		{
			return TorbeRo.GoogleClient.Google.Datacenter.US_WEST_1;
		}
		// Any unrecognized name yields Unknown rather than an exception.
		return TorbeRo.GoogleClient.Google.Datacenter.Unknown;
	}
}
