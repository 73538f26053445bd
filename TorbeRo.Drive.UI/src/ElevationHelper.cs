using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// Tells whether work that needs administrator rights goes to an elevated process (Windows Vista
/// and later), and marks the buttons that start such work with the shield.
/// </summary>
public static class ElevationHelper
{
    private const int BCM_SETSHIELD = 0x160C;

    [DllImport("user32.dll", CharSet = CharSet.Auto)]
    private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

    public static bool IsVistaOrLater()
    {
        return Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version.Major >= 6;
    }

    /// <summary>
    /// Shows or hides the shield on a button of FlatStyle.System; nothing to do where there is no
    /// elevation.
    /// </summary>
    public static void AddShieldToButton(Button button, bool showShield)
    {
        if (!IsVistaOrLater())
        {
            return;
        }
        SendMessage(button.Handle, BCM_SETSHIELD, IntPtr.Zero, showShield ? new IntPtr(1) : IntPtr.Zero);
    }
}
