/*
 * Values are implicit, so inserting a member renumbers every member after it.
 */
namespace TorbeRo.Client.IO {
	[System.Reflection.Obfuscation]
	public enum BucketLocation { US, EU, US_WEST_1, APAC_SINGAPORE, APAC_TOKIO, GOVCLOUD, US_WEST_2, SA_EAST_1, APAC_SYDNEY, EU_CENTRAL_1, CN_NORTH_1 }
}
