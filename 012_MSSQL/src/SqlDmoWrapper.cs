using System;
using System.Runtime.InteropServices;
using App.Text;

public class SqlDmoWrapper : IDisposable, ISqlDmoServer, BufferSource
{
    /// <summary>
    /// PreserveSig = false turns a failing HRESULT into a .NET exception instead of returning it.
    /// </summary>
    [DllImport("ole32.dll", EntryPoint = "CoCreateInstance", ExactSpelling = true, PreserveSig = false)]
    [return: MarshalAs(UnmanagedType.Interface)]
    private static extern object CoCreateInstance([In, MarshalAs(UnmanagedType.LPStruct)] Guid rclsid, 
        [In, MarshalAs(UnmanagedType.Interface)] object pUnkOuter, int dwClsContext, [In, MarshalAs(UnmanagedType.LPStruct)] Guid riid);
    /// <summary>
    /// Creates the COM object in-process (context 1) and requests InterfaceGuid. The cast throws
    /// InvalidCastException if the object does not support ISqlDmoServer.
    /// </summary>
    private static ISqlDmoServer CreateInstance() => 
        ((ISqlDmoServer) CoCreateInstance(SqlDmoGuids.SqlServerClassGuidAlias, null, CLSCTX_INPROC_SERVER, SqlDmoGuids.InterfaceGuid));

    private const int CLSCTX_INPROC_SERVER = 1;

    private bool m_Disposed = false;
    private ISqlDmoServer m_OrignalVDISet = null;
    private object SyncRoot = new object();

    public SqlDmoWrapper()
    {
        m_OrignalVDISet = CreateInstance();
    }

    /// <summary>
    /// Can be called more than once: the COM reference is released once and cleared, and later
    /// calls do nothing.
    /// </summary>
    public void Dispose()
    {
        if (!m_Disposed)
        {
            lock (SyncRoot)
            {
                if (m_OrignalVDISet != null)
                {
                    Marshal.ReleaseComObject(m_OrignalVDISet);
                    m_OrignalVDISet = null;
                }

                m_Disposed = true;
            }
        }
    }

    /// <summary>
    /// Every forwarding method checks this first, so any use after Dispose throws
    /// ObjectDisposedException instead of reaching a released object.
    /// </summary>
    private void ThrowIfDisposed()
    {
        lock (SyncRoot)
        {
            if (m_Disposed)
                throw new ObjectDisposedException(Messages.GetText68());
        }
    }

    public void Connect(string property, ref CommandParameters device)
    {
        ThrowIfDisposed();
        m_OrignalVDISet.Connect(property, ref device);
    }
    public CommandParameters GetDatabaseAt(int timeout)
    {
        ThrowIfDisposed();
        return m_OrignalVDISet.GetDatabaseAt(timeout);
    }
    public BufferReader GetDatabaseNamed(string deviceName)
    {
        ThrowIfDisposed();
        return m_OrignalVDISet.GetDatabaseNamed(deviceName);
    }
    public void Disconnect()
    {
        ThrowIfDisposed();
        m_OrignalVDISet.Disconnect();
    }
    public void Refresh()
    {
        ThrowIfDisposed();
        m_OrignalVDISet.Refresh();
    }
    public void DeleteDatabase(string name)
    {
        ThrowIfDisposed();
        m_OrignalVDISet.DeleteDatabase(name);
    }
    public void Invoke(IntPtr pSwitch, out IntPtr ppOrigin)
    {
        ThrowIfDisposed();
        m_OrignalVDISet.Invoke(pSwitch, out ppOrigin);
    }
    public void Subscribe(uint InstanceId, IntPtr pPipe)
    {
        ThrowIfDisposed();
        m_OrignalVDISet.Subscribe(InstanceId, pPipe);
    }
    public void ConnectWithLogin(string deviceName, string templateDeviceName, ref CommandParameters device)
    {
        ThrowIfDisposed();
        m_OrignalVDISet.ConnectWithLogin(deviceName, templateDeviceName, ref device);
    }
    public void LoginWithCredentials(string deviceName, string templateDeviceName)
    {
        ThrowIfDisposed();
        m_OrignalVDISet.LoginWithCredentials(deviceName, templateDeviceName);
    }
}
