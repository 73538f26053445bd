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
    /// Creates the COM object in-process (context 1) and requests the interface. The cast throws
    /// InvalidCastException if the object does not support ISqlDmoServer. The ids are the plain
    /// SqlServerClassId and SqlServerInterfaceId: the Guids built from hidden strings do not parse
    /// while those strings are placeholders. Where there is no COM (Mono has no ole32.dll), the class
    /// whose Guid is the class id, in the assemblies loaded, is created instead, and the cast asks it
    /// for the interface.
    /// </summary>
    private static ISqlDmoServer CreateInstance()
    {
        var classId = new Guid(SqlDmoGuids.SqlServerClassId);
        try
        {
            return ((ISqlDmoServer) CoCreateInstance(classId, null, CLSCTX_INPROC_SERVER, new Guid(SqlDmoGuids.SqlServerInterfaceId)));
        }
        catch (DllNotFoundException)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try
                {
                    types = assembly.IsDynamic ? Type.EmptyTypes : assembly.GetExportedTypes();
                }
                catch (Exception)
                {
                    continue; // an assembly whose types don't load holds no class for the id
                }
                foreach (var type in types)
                {
                    if (type.IsClass && type.IsDefined(typeof(GuidAttribute), false) && type.GUID == classId)
                        return (ISqlDmoServer) Activator.CreateInstance(type);
                }
            }
            throw;
        }
    }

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
                    // A stand-in that is no COM object holds no COM reference to release.
                    if (Marshal.IsComObject(m_OrignalVDISet))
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
