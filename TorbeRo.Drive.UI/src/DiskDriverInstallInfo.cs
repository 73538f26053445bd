using System;
using System.Windows.Forms;

/// <summary>
/// The window a disk driver install run from the command line reports to: a bare handle, zero
/// when there is none.
/// </summary>
public class DiskDriverInstallInfo : IWin32Window
{
    private IntPtr handle;

    public IntPtr Handle
    {
        get { return handle; }
    }

    public void SetHandle(IntPtr value)
    {
        handle = value;
    }
}
