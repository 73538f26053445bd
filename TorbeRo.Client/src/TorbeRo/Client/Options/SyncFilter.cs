using System;
using System.Text.RegularExpressions;
using System.Xml.Serialization;

namespace TorbeRo.Client.Options
{
	/// <summary>
	/// Which files (by name mask) and folders (by name) a sync, compare or upload rule leaves out.
	/// Masks are wildcard patterns (* and ?) separated by ';'.
	/// </summary>
	[Serializable]
	[XmlType("FileFilter")]
	public class SyncFilter
	{
		public FilterTypes FilterType { get; set; }

		/// <summary>
		/// File name masks: the files kept (UseIncludeMask) or the files skipped (UseExcludeMask).
		/// </summary>
		public string FileMask { get; set; }

		/// <summary>
		/// Folder name masks; an item under a matching folder is skipped.
		/// </summary>
		public string ExcludeFolders { get; set; }

		[XmlIgnore]
		public bool FilterOn
		{
			get { return FilterType != FilterTypes.All || !string.IsNullOrEmpty(ExcludeFolders); }
		}

		public bool SkipByFileName(string name)
		{
			switch (FilterType)
			{
				case FilterTypes.UseIncludeMask:
					return !Matches(FileMask, name);
				case FilterTypes.UseExcludeMask:
					return Matches(FileMask, name);
				default:
					return false;
			}
		}

		public bool SkipByFoldersName(string[] folders)
		{
			if (string.IsNullOrEmpty(ExcludeFolders) || folders == null)
			{
				return false;
			}
			foreach (string folder in folders)
			{
				if (Matches(ExcludeFolders, folder))
				{
					return true;
				}
			}
			return false;
		}

		public SyncFilter Clone()
		{
			return (SyncFilter)MemberwiseClone();
		}

		private static bool Matches(string masks, string name)
		{
			if (string.IsNullOrEmpty(masks) || name == null)
			{
				return false;
			}
			foreach (string mask in masks.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				string pattern = "^" + Regex.Escape(mask.Trim()).Replace(@"\*", ".*").Replace(@"\?", ".") + "$";
				if (Regex.IsMatch(name, pattern, RegexOptions.IgnoreCase))
				{
					return true;
				}
			}
			return false;
		}
	}
}
