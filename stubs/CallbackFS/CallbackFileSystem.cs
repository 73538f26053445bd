// Stand-in for the callback file system driver's .NET API (namespace CallbackFS), which no package
// serves and which needs a kernel driver. It keeps the callbacks and mounting points its host sets;
// once mounted, it is driven by calling those callbacks as the driver would. No kernel, no FUSE.
namespace CallbackFS
{
    /// <summary>The kind of volume the driver presents.</summary>
    public enum CbFsStorageType
    {
        stDisk,
        stCDROM,
        stVirtualDisk,
        stDiskPnP,
    }
}
