/// <summary>
/// The size of a drive's volume in bytes: all of it and the part still free.
/// </summary>
public class ItemProperties2
{
    public long TotalSpace { get; set; }

    public long FreeSpace { get; set; }
}
