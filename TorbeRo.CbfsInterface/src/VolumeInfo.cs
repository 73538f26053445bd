/// <summary>
/// The size of the volume in sectors, as the drive reports it to the driver.
/// </summary>
public class VolumeInfo
{
    public long TotalSectors { get; set; }

    public long FreeSectors { get; set; }
}
