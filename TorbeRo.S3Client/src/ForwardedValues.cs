/*
 * Serializable holder for the QueryString forwarding flag.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public class ForwardedValues
{
    [XmlElement("QueryString")]
    public bool QueryString { get; set; }
}
