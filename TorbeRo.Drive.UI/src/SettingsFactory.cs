/*
 * Delegate type that builds a Settings object from an XML node and a name.
 */
using TorbeRo.Client.Options;
using System.Xml;

public delegate Settings SettingsFactory(XmlNode node, string name);
