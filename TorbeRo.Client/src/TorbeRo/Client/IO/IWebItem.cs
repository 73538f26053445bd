/*
 * Contract for items that build URLs and handle HTTP headers. GetUrl has a short overload and a
 * long one with two extra flags. HandleDateModifyHeader takes the dictionary by ref, so an
 * implementation may replace it and not just edit it.
 */
using System;
using TorbeRo.Base;
using TorbeRo.Base.Data;

namespace TorbeRo.Client.IO {
	[System.Reflection.Obfuscation]
	public interface IWebItem {
		string GetUrl(UrlType urlType, string cname, DateTime? expireDate);
		string GetUrl(UrlType urlType, string cname, DateTime? expireDate, bool bitorrent, bool chilpIt);
		void SaveHeaders(HeaderSet headers, ResumableRangeTracker sync);
		HeaderSet Headers {get;}

		void HandleDateModifyHeader(ref CaseInsensitiveDictionary headers, DateTime dateModify);
		string CustomModifyDateHeaderName { get; }
	}
}
