/*
 * Abstract named container settings. XmlInclude lets XmlSerializer read and write
 * S3ContainerSettings through this base type, and the collection gives the list its own type.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace TorbeRo.Client.Options
{
    [Serializable]   	
    [XmlType("ContainerSettings")]
    [XmlInclude(typeof(S3ContainerSettings))]
    public abstract class ContainerSettings 
    {
		public string Name { get; set; }
    }

    public class ContainerSettingsCollection : List<ContainerSettings> { }
}
