/*
 * File writer that is also an entry and carries minimum and maximum ages.
 */
using System;

internal interface ICacheWriter : IFileWriter, IEntry
{
    TimeSpan MaxAge { get; }
    TimeSpan MinAge { get; }
}
