/*
 * Opens the Windows certificate dialog for an X509Certificate by filling a CryptUIViewInfo and
 * passing it to CryptUIDlgViewCertificate in CryptUI.dll. ShowCertificate blocks until the dialog
 * closes. A failed call becomes a Win32Exception unless its error code is ErrorCancelled.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;

public static class CertificateViewer
{
    public const Int32 DialogFlags = 0x00000010;
    private const Int32 ErrorCancelled = 0x000004C7;

    /// <summary>
    /// SetLastError = true lets Marshal.GetLastWin32Error read this call's error code once it
    /// returns.
    /// </summary>
    [DllImport("CryptUI.dll", EntryPoint = "CryptUIDlgViewCertificate", SetLastError = true, CharSet = CharSet.Auto)]
    private static extern bool CryptUIDlgViewCertificate(ref CryptUIViewInfo pCertViewInfo, ref bool pfPropertiesChanged);

    internal static void ShowCertificate(X509Certificate cert, String title)
    {
           CryptUIViewInfo certViewInfo = new CryptUIViewInfo();
           Int32 winErrCode;

           // StructSize must hold the marshalled size, which Marshal.SizeOf computes from the
           // native layout rather than the managed one.
           certViewInfo.StructSize = Marshal.SizeOf(certViewInfo);
           // The handle stays valid only while cert is not disposed, so the caller must keep it
           // alive for the whole modal call.
           certViewInfo.CertContext = cert.Handle;           
           certViewInfo.Caption = title;
           certViewInfo.Flags = DialogFlags;
           certViewInfo.ReservedInt7 = 0;

           Boolean changed = false;
           if (!CryptUIDlgViewCertificate(ref certViewInfo, ref changed))
           {
               winErrCode = Marshal.GetLastWin32Error();
               if (winErrCode != ErrorCancelled)
               {
                   throw new Win32Exception(winErrCode);
               }
           }
    }

    /// <summary>
    /// The struct uses the default sequential layout, so field order and field types define the
    /// native structure; reordering or retyping a field shifts every later offset.
    /// </summary>
    public struct CryptUIViewInfo
    {
        public Int32 StructSize;
        public IntPtr ParentWindow;
        public Int32 Flags;
        [MarshalAs (UnmanagedType.LPWStr)]
        public String Caption;
        public IntPtr CertContext;
        public IntPtr ReservedPointer1;
        public Int32 ReservedInt1;
        public IntPtr ReservedPointer2;
        public Boolean ReservedBool1;
        public Int32 ReservedInt2;
        public Int32 ReservedInt3;
        public Boolean ReservedBool2;
        public Int32 ReservedInt4;
        public Int32 ReservedInt5;
        public IntPtr ReservedPointer3;
        public Int32 ReservedInt6;
        public IntPtr ReservedPointer4;
        public Int32 ReservedInt7;
    }   
}
