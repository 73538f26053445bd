/*
 * Holds account, region, storage-class and filter enums plus ISettings, which carries a Name and a
 * PopulateFrom method that takes another ISettings as its source.
 */
using System;

namespace TorbeRo.Client.Options {
	public enum GoogleAuthType { AccessAndSecretKey, ClientLogin, OAuth20 };
	[System.Reflection.Obfuscation]
	public enum GoogleOAuth20AppType { WebApplication, ServiceAccount, InstalledApplication };
	
	public enum GDocAccountType { Default, Google, Hosted}

	[System.Reflection.Obfuscation]
	public enum AccountType { US, UK}

	[System.Reflection.Obfuscation]
	public enum SoftLayerRegion { Amsterdam, HongKong, London, Melbourne, Paris, SanJose, Singapore, Toronto, USDallas }

	/// <summary>
	/// Only Standart is given an explicit value, so RRS is 1 and Glacier is 2.
	/// </summary>
	public enum StorageClassType { Standart = 0, RRS, Glacier }

	public interface ISettings {
		void PopulateFrom(ISettings sheep);
		String Name {get; set;}
	}

	public enum FilterTypes { All, UseIncludeMask, UseExcludeMask }
}
