/*
 * File handle used for folders and newly created entries: it holds an optional folder that a
 * closing Commit drops, throws access denied from SetTimes and Lock, and does nothing otherwise.
 */
using System;

internal class NullFileHandle : IFileHandle
{
    private IFolder folder;

    public NullFileHandle(IFolder target)
    {
        folder = target;
    }
    public void SetAttributes(uint attributes, uint mask)
    {
    }

    public void Commit(bool closing)
    {
        if (closing)
        {
            folder = null;
        }
    }

    public void SetTimes(uint attributes, DateTime created, DateTime accessed, DateTime written)
    {
        throw ErrorFactory.AccessDenied();
    }

    public void Lock()
    {
        throw ErrorFactory.AccessDenied();
    }

    public void Flush()
    {
    }
}
