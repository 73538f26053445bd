using System;

/// <summary>
/// An entry of a container listing (an object or a subdirectory). Its full path is the name the
/// server lists it under, which is also where the next page of the listing starts.
/// </summary>
[Serializable]
public abstract class StorageNodeBase
{
    public virtual string GetFullPath()
    {
        return ToString();
    }
}
