using System.Runtime.InteropServices;
using System;

[ComVisible(false)]
internal class NativeMethods
{
	public const int IconIndex = 6;

	public const uint MessageCode = 0x0000160C;

	public const uint ComErrorCode = 0x800706BA;

	[DllImport("Shell32", CharSet = CharSet.Auto)]
	public static extern int ExtractIconEx(
	string lpszFile,
	int nIconIndex,
	IntPtr[] phiconLarge,
	IntPtr[] phiconSmall,
	int nIcons
	);

	[DllImport("user32.dll", SetLastError = true)]
	public static extern int DestroyIcon(IntPtr hIcon);

	[DllImport("user32.dll", CharSet = CharSet.Unicode)]
	public static extern IntPtr SendMessage(
	HandleRef hWnd,
	uint Msg,
	IntPtr wParam,
	IntPtr lParam
	);

	[DllImport("ole32.dll", CharSet = CharSet.Unicode, ExactSpelling = true, PreserveSig = false)]
	[return: MarshalAs(UnmanagedType.Interface)]
	internal static extern object CoGetObject(
		String pszName,
		[In] ref NativeState pBindOptions,
		[In, MarshalAs(UnmanagedType.LPStruct)] Guid riid
		);
}
