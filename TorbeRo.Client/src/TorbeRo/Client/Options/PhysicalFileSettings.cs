/*
 * Fixed profile for the local file system. Its name always comes from a resource string and cannot
 * be set. Paths default to backslash but also accept forward slash, and there is no password to
 * clear.
 */
using System;
using System.Windows.Forms;
using System.Xml.Serialization;
using TorbeRo.Base;

namespace TorbeRo.Client.Options
{
	[Serializable, XmlType("PhysicalFileSettings")]
	public class PhysicalFileSettings 
		:
			Settings
	{
		public override CloudType CloudType
		{
			get { return CloudType.PhysicalFile; }
		}

		/// <summary>
		/// One shared instance, created with the type and exposed through Default.
		/// </summary>
		private static PhysicalFileSettings s_defaultSettings = new PhysicalFileSettings();

		public override string Name
		{
			get
			{
				return DefaultName;
			}
			set
			{
				//  ignore: we're not allowing to change name of the local filesystem profile
			}
		}

		public override object Clone()
		{
			PhysicalFileSettings settings = new PhysicalFileSettings();

			settings.PopulateFrom(this);

			return settings;
		}

		public static string DefaultName
		{
			get { return Properties.Resources.strMyComputer; }
		}

		[XmlIgnore]
		public override char DefaultPathDelimiter
		{
			get
			{
				return '\\';
			}
		}

		[XmlIgnore]
		public override char[] PathDelimiters
		{
			get
			{
				// A new array is returned on each read, so a caller that changes it affects no one
				// else.
				return new char[] { '\\', '/' };
			}
		}

		public override bool IsAclSupported
		{
			get { return false; }
		}

		public static PhysicalFileSettings Default
		{
			get
			{
				return s_defaultSettings;
			}
		}

		public override void ClearMasterPassword()
		{
			
		}
	}

}
