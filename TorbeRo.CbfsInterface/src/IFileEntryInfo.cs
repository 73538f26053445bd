/*
 * Describes one entry beyond IEntry. Getter methods marked SpecialName return three timestamps,
 * the attribute bits as a uint, a directory flag, and the logical and allocated sizes. A single
 * setter writes the three times and the attributes together.
 */
using System;

public interface IFileEntryInfo : IEntry
{
    [System.Runtime.CompilerServices.SpecialName]
    System.DateTime GetCreationTime();

    [System.Runtime.CompilerServices.SpecialName]
    System.DateTime GetLastAccessTime();   

    [System.Runtime.CompilerServices.SpecialName]
    System.DateTime GetLastWriteTime();     

    [System.Runtime.CompilerServices.SpecialName]
    uint GetAttributes();

    [System.Runtime.CompilerServices.SpecialName]
    bool IsDirectory();

    [System.Runtime.CompilerServices.SpecialName]
    long GetSize();

    [System.Runtime.CompilerServices.SpecialName]
    long GetAllocatedSize();

    void SetTimes(System.DateTime creationTime, System.DateTime lastAccessTime, System.DateTime lastWriteTime, uint attributes);
}
