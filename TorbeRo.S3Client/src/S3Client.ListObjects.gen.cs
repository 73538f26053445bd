/*
 * A version entry whose IsDeleteMarker is always false; every other field is handled by
 * ObjectVersion.
 */
using System;
using TorbeRo.Base.Data;

internal class ObjectVersionEntry : ObjectVersion
{
    public ObjectVersionEntry(string key, DateTime lastModified, string eTag, long size, string storageClass, ACLPrincipal owner) : base(key, lastModified, eTag, size, storageClass, owner)
    {
    }

    public override bool IsDeleteMarker
    {
        get
        {
            return false;
        }
    }
}
