/*
 * Abstract, serializable base with no members, extended by origin configurations such as
 * CustomOriginConfig.
 */
using System;
using System.Xml.Serialization;

[Serializable]
public abstract class OriginBase
{
    protected OriginBase()
    {
    }
}
