// Stand-in for SQL-DMO's virtual device server (COM class 40700424-0080-11d2-851f-00c04fc21759) and
// for the SQL Server instance behind it, which this machine lacks. A client creates a device set and
// opens its device through the COM interface (ComServer.cs); SqlServerInstance.BackupDatabase does
// what the server does for a backup to that device: it writes the database's data file, in buffers
// of native memory, to the device, waits for the client to complete each buffer, then closes the set.
// Buffer kinds and failure codes are numbered as the client part numbers them (BufferStatus,
// ErrorCode); the native buffer header is { int kind; uint size; ulong position; void* data }.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;

namespace SQLDMO
{
    /// <summary>The COM class: a device set of the virtual device server.</summary>
    [ComServer(typeof(DeviceSet))]
    [Guid("40700424-0080-11d2-851f-00c04fc21759")]
    [ProgId("SQLDMO.SQLServer")]
    public class SQLServer : ContextBoundObject
    {
    }

    /// <summary>
    /// An SQL Server instance: its databases are the files "name.mdf" in its data folder.
    /// </summary>
    public class SqlServerInstance
    {
        private const int BufferSize = 64 * 1024;

        public SqlServerInstance(string name, string dataFolder)
        {
            Name = name ?? string.Empty;
            DataFolder = dataFolder;
        }

        public string Name { get; private set; }

        public string DataFolder { get; private set; }

        /// <summary>
        /// BACKUP DATABASE [database] TO VIRTUAL_DEVICE = 'deviceSetName': waits for a client to create
        /// the set on this instance, writes the database to its device and closes the set. Throws when
        /// the database does not exist, when the client aborts, closes the set or fails a buffer, and
        /// when a wait lasts longer than timeoutMs.
        /// </summary>
        public void BackupDatabase(string database, string deviceSetName, int timeoutMs = 30000)
        {
            var path = Path.Combine(DataFolder, database + ".mdf");
            if (!File.Exists(path))
                throw new InvalidOperationException("Database '" + database + "' does not exist on instance '" + Name + "'.");

            var set = DeviceSetState.WaitFor(Name, deviceSetName, timeoutMs);
            ulong position = 0;
            using (var file = File.OpenRead(path))
            {
                var chunk = new byte[BufferSize];
                int read;
                while ((read = file.Read(chunk, 0, chunk.Length)) > 0)
                {
                    set.Write(BufferKind.Data, chunk, read, position, timeoutMs);
                    position += (ulong) read;
                }
            }
            set.Write(BufferKind.EndOfMedia, null, 0, position, timeoutMs);
            set.Finish();
        }
    }

    internal enum BufferKind
    {
        Data = 0,
        EndOfMedia = 1
    }

    internal static class VdError
    {
        public const int NotSupported = unchecked((int) 0x80770001);
        public const int Protocol = unchecked((int) 0x80770004);
        public const int Invalid = unchecked((int) 0x80770005);
        public const int Timeout = unchecked((int) 0x80770006);
        public const int Busy = unchecked((int) 0x80770007);
        public const int Close = unchecked((int) 0x80770008);
        public const int AbortInProgress = unchecked((int) 0x8077000C);

        public static COMException Fail(int code, string message)
        {
            return new COMException(message, code);
        }
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct DeviceSetConfig
    {
        public uint DeviceCount;
        public int Features;
    }

    [StructLayout(LayoutKind.Sequential)]
    internal struct NativeBuffer
    {
        public int Kind;
        public uint Size;
        public ulong Position;
        public IntPtr Data;
    }

    /// <summary>The device set's COM interface, in vtable order.</summary>
    [Guid("40700425-0080-11d2-851f-00c04fc21759")]
    internal interface IDeviceSet
    {
        void Create(string setName, IntPtr config);
        DeviceSetConfig GetConfiguration(int timeoutMs);
        IDevice OpenDevice(string deviceName);
        void Close();
        void SignalAbort();
        void OpenInSecondary(string setName);
        void GetBufferHandle(IntPtr data, out IntPtr handle);
        void MapBufferHandle(uint handle, IntPtr dataOut);
        void CreateEx(string instanceName, string setName, IntPtr config);
        void OpenInSecondaryEx(string instanceName, string setName);
    }

    /// <summary>A device's COM interface, in vtable order.</summary>
    internal interface IDevice
    {
        IntPtr GetCommand(int timeoutMs);
        void CompleteCommand(IntPtr buffer, int completionCode, uint bytesTransferred, ulong position);
    }

    /// <summary>One client's device set object: the primary that creates the set, or a secondary.</summary>
    internal sealed class DeviceSet : IDeviceSet
    {
        private DeviceSetState _set;

        public void Create(string setName, IntPtr config)
        {
            CreateEx(null, setName, config);
        }

        public void CreateEx(string instanceName, string setName, IntPtr config)
        {
            if (_set != null)
                throw VdError.Fail(VdError.Protocol, "The object already has a device set.");
            var settings = (DeviceSetConfig) Marshal.PtrToStructure(config, typeof(DeviceSetConfig));
            if (settings.DeviceCount != 1)
                throw VdError.Fail(VdError.NotSupported, "This server serves one device a set.");
            _set = DeviceSetState.Register(instanceName ?? string.Empty, setName, settings);
        }

        public void OpenInSecondary(string setName)
        {
            OpenInSecondaryEx(null, setName);
        }

        public void OpenInSecondaryEx(string instanceName, string setName)
        {
            if (_set != null)
                throw VdError.Fail(VdError.Protocol, "The object already has a device set.");
            _set = DeviceSetState.Find(instanceName ?? string.Empty, setName);
            if (_set == null)
                throw VdError.Fail(VdError.Invalid, "No device set '" + setName + "'.");
        }

        public DeviceSetConfig GetConfiguration(int timeoutMs)
        {
            return Set().WaitForServer(timeoutMs);
        }

        public IDevice OpenDevice(string deviceName)
        {
            var set = Set();
            if (!string.Equals(deviceName, set.Name, StringComparison.OrdinalIgnoreCase))
                throw VdError.Fail(VdError.Invalid, "The set has no device '" + deviceName + "'.");
            return new Device(set);
        }

        public void Close()
        {
            Set().Close();
            _set = null;
        }

        public void SignalAbort()
        {
            Set().Abort();
        }

        public void GetBufferHandle(IntPtr data, out IntPtr handle)
        {
            handle = new IntPtr(Set().HandleOf(data));
        }

        public void MapBufferHandle(uint handle, IntPtr dataOut)
        {
            Marshal.WriteIntPtr(dataOut, Set().DataOf(handle));
        }

        private DeviceSetState Set()
        {
            if (_set == null)
                throw VdError.Fail(VdError.Protocol, "The object has no device set.");
            return _set;
        }
    }

    internal sealed class Device : IDevice
    {
        private readonly DeviceSetState _set;

        public Device(DeviceSetState set)
        {
            _set = set;
        }

        public IntPtr GetCommand(int timeoutMs)
        {
            return _set.Take(timeoutMs);
        }

        public void CompleteCommand(IntPtr buffer, int completionCode, uint bytesTransferred, ulong position)
        {
            _set.Complete(buffer, completionCode);
        }
    }

    /// <summary>
    /// A device set as the server sees it: the buffers written to its device, one at a time, and
    /// whether it is aborted, closed by the client or finished by the server.
    /// </summary>
    internal sealed class DeviceSetState
    {
        private static readonly Dictionary<string, DeviceSetState> Sets = new Dictionary<string, DeviceSetState>(StringComparer.OrdinalIgnoreCase);

        private readonly string _key;
        private readonly DeviceSetConfig _config;
        private readonly Queue<Command> _pending = new Queue<Command>();
        private readonly List<Command> _handedOut = new List<Command>();
        private bool _serverAttached, _aborted, _closed, _finished;

        private DeviceSetState(string key, string name, DeviceSetConfig config)
        {
            _key = key;
            Name = name;
            _config = config;
        }

        public string Name { get; private set; }

        private static string Key(string instance, string set)
        {
            return instance + "\\" + set;
        }

        public static DeviceSetState Register(string instance, string name, DeviceSetConfig config)
        {
            lock (Sets)
            {
                var key = Key(instance, name);
                if (Sets.ContainsKey(key))
                    throw VdError.Fail(VdError.Busy, "A device set '" + name + "' exists.");
                var set = new DeviceSetState(key, name, config);
                Sets.Add(key, set);
                Monitor.PulseAll(Sets);
                return set;
            }
        }

        public static DeviceSetState Find(string instance, string name)
        {
            lock (Sets)
            {
                DeviceSetState set;
                return Sets.TryGetValue(Key(instance, name), out set) ? set : null;
            }
        }

        /// <summary>The server's side: waits for a client's set and attaches to it.</summary>
        public static DeviceSetState WaitFor(string instance, string name, int timeoutMs)
        {
            DeviceSetState set;
            lock (Sets)
            {
                var deadline = DateTime.UtcNow.AddMilliseconds(timeoutMs);
                while (!Sets.TryGetValue(Key(instance, name), out set))
                {
                    if (!Monitor.Wait(Sets, Remaining(deadline)))
                        throw new TimeoutException("No client created the device set '" + name + "'.");
                }
            }
            lock (set)
            {
                set._serverAttached = true;
                Monitor.PulseAll(set);
            }
            return set;
        }

        private static TimeSpan Remaining(DateTime deadline)
        {
            var left = deadline - DateTime.UtcNow;
            return left < TimeSpan.Zero ? TimeSpan.Zero : left;
        }

        public DeviceSetConfig WaitForServer(int timeoutMs)
        {
            lock (this)
            {
                while (!_serverAttached)
                {
                    if (!Monitor.Wait(this, timeoutMs))
                        throw VdError.Fail(VdError.Timeout, "The server has not opened the set.");
                }
                return _config;
            }
        }

        /// <summary>The server's side: hands one buffer to the device and waits for its completion.</summary>
        public void Write(BufferKind kind, byte[] data, int count, ulong position, int timeoutMs)
        {
            var command = new Command(kind, data, count, position);
            lock (this)
            {
                if (_aborted || _closed)
                {
                    command.Free();
                    throw new OperationCanceledException("The client ended the device set.");
                }
                _pending.Enqueue(command);
                Monitor.PulseAll(this);
                while (!command.Completed && !_aborted && !_closed)
                {
                    if (!Monitor.Wait(this, timeoutMs))
                    {
                        Abort();
                        throw new TimeoutException("The client did not complete a buffer.");
                    }
                }
                if (!command.Completed)
                {
                    // Never handed out: the server frees it; a handed-out one is freed on completion.
                    if (_pending.Count > 0 && _pending.Peek() == command)
                    {
                        _pending.Dequeue();
                        command.Free();
                    }
                    throw new OperationCanceledException("The client ended the device set.");
                }
                if (command.CompletionCode != 0)
                {
                    _aborted = true;
                    Monitor.PulseAll(this);
                    throw new IOException("The client failed a buffer with code " + command.CompletionCode + ".");
                }
            }
        }

        /// <summary>The server's side: all is written, so the set closes for the client.</summary>
        public void Finish()
        {
            lock (this)
            {
                _finished = true;
                Monitor.PulseAll(this);
            }
            Unregister();
        }

        public IntPtr Take(int timeoutMs)
        {
            lock (this)
            {
                while (true)
                {
                    if (_aborted)
                        throw VdError.Fail(VdError.AbortInProgress, "The device set is aborted.");
                    if (_pending.Count > 0)
                    {
                        var command = _pending.Dequeue();
                        _handedOut.Add(command);
                        return command.Header;
                    }
                    if (_finished || _closed)
                        throw VdError.Fail(VdError.Close, "The device set is closed.");
                    if (!Monitor.Wait(this, timeoutMs))
                        throw VdError.Fail(VdError.Timeout, "No buffer came in time.");
                }
            }
        }

        public void Complete(IntPtr header, int completionCode)
        {
            lock (this)
            {
                var command = _handedOut.Find(c => c.Header == header);
                if (command == null)
                    throw VdError.Fail(VdError.Invalid, "The buffer is not one handed out by this device.");
                _handedOut.Remove(command);
                command.CompletionCode = completionCode;
                command.Completed = true;
                command.Free();
                Monitor.PulseAll(this);
            }
        }

        public int HandleOf(IntPtr data)
        {
            lock (this)
            {
                var index = _handedOut.FindIndex(c => c.Data == data && data != IntPtr.Zero);
                if (index < 0)
                    throw VdError.Fail(VdError.Invalid, "The address is no buffer of this set.");
                return index + 1;
            }
        }

        public IntPtr DataOf(uint handle)
        {
            lock (this)
            {
                if (handle < 1 || handle > _handedOut.Count)
                    throw VdError.Fail(VdError.Invalid, "No buffer has handle " + handle + ".");
                return _handedOut[(int) handle - 1].Data;
            }
        }

        public void Abort()
        {
            lock (this)
            {
                _aborted = true;
                Monitor.PulseAll(this);
            }
        }

        public void Close()
        {
            lock (this)
            {
                _closed = true;
                foreach (var command in _pending)
                    command.Free();
                _pending.Clear();
                foreach (var command in _handedOut)
                    command.Free();
                _handedOut.Clear();
                Monitor.PulseAll(this);
            }
            Unregister();
        }

        private void Unregister()
        {
            lock (Sets)
            {
                DeviceSetState current;
                if (Sets.TryGetValue(_key, out current) && current == this)
                    Sets.Remove(_key);
            }
        }

        /// <summary>One buffer: its native header and data.</summary>
        private sealed class Command
        {
            public readonly IntPtr Header;
            public readonly IntPtr Data;
            public bool Completed;
            public int CompletionCode;
            private bool _freed;

            public Command(BufferKind kind, byte[] data, int count, ulong position)
            {
                Data = count > 0 ? Marshal.AllocHGlobal(count) : IntPtr.Zero;
                if (count > 0)
                    Marshal.Copy(data, 0, Data, count);
                Header = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(NativeBuffer)));
                Marshal.StructureToPtr(new NativeBuffer { Kind = (int) kind, Size = (uint) count, Position = position, Data = Data }, Header, false);
            }

            public void Free()
            {
                if (_freed)
                    return;
                _freed = true;
                if (Data != IntPtr.Zero)
                    Marshal.FreeHGlobal(Data);
                Marshal.FreeHGlobal(Header);
            }
        }
    }
}
