using System;
using System.Xml;
using System.Xml.Serialization;
using TorbeRo.Base;
using TorbeRo.Client.Options;


/// <summary>
/// Distribution configs
/// </summary>
[SerializableAttribute]
public class DistributionConfig2 : DistributionInfo2
{

    /// <summary>
    /// CNAME aliases for this distribution
    /// </summary>
    [XmlElement("Aliases")]
    public AliasList Aliases
    {
        // No default value is set, so Aliases is null until XML or a caller supplies it; readers
        // must handle null.
        set;
        get;
    }


    /// <summary>
    /// The origin.
    /// </summary>
    [XmlElement("Origins")]
    public OriginCollection Origins
    {
        set;
        get;
    }


    /// <summary>
    /// This is cache behavior  
    /// </summary>
    [XmlElement("DefaultCacheBehavior")]
    public CacheBehavior DefaultCacheBehavior
    {
        // Null unless the XML contains a DefaultCacheBehavior element or a caller assigns one.
        set;
        get;
    }


    /// <summary>
    /// Cache Behaviors
    /// </summary>
    [XmlElement("CacheBehaviors")]
    public CacheBehaviorList CacheBehaviors
    {
        set;
        get;
    }
}
