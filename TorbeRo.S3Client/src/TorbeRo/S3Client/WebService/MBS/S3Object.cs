using System;
using System.Xml.Serialization;

namespace TorbeRo.S3Client.WebService.MBS
{
	/// <remarks/>
	[System.CodeDom.Compiler.GeneratedCodeAttribute("wsdl", "2.0.50727.3038")]
	[System.Diagnostics.DebuggerStepThroughAttribute()]
	[System.ComponentModel.DesignerCategoryAttribute("code")]
	[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://torbero.com/service")]
	[System.SerializableAttribute()]
	public partial class S3Object
	{
		private string keyField;
		private int permissionField;
		private string bucketNameField;

		/// <remarks/>
		public string Key
		{
			get
			{
				return this.keyField;
			}
			set
			{
				this.keyField = value;
			}
		}

		/// <remarks/>
		public int Permission
		{
			get
			{
				return this.permissionField;
			}
			set
			{
				this.permissionField = value;
			}
		}

		/// <remarks/>
		public string BucketName
		{
			get
			{
				return this.bucketNameField;
			}
			set
			{
				this.bucketNameField = value;
			}
		}
	}
}
