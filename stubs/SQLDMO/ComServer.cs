// Stand-in for the COM boundary between a client and the SQL-DMO server (there is no COM under Mono).
// A class marked [ComServer] is created as a proxy around its server object: a cast to a client's
// interface succeeds when that interface carries the IID of the server's interface (QueryInterface),
// and each call goes to the server's method in the same vtable slot, with the arguments marshalled
// as the client's interface declares them: structures through native memory, custom marshalers
// (MarshalAs CustomMarshaler) both ways, interfaces handed out as further proxies.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Activation;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Remoting.Services;

namespace SQLDMO
{
    /// <summary>Puts a new instance of the class it marks behind a ComObjectProxy.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ComServerAttribute : ProxyAttribute
    {
        private readonly Type _server;

        /// <param name="server">The server object's class; it implements one interface with a Guid.</param>
        public ComServerAttribute(Type server)
        {
            _server = server;
        }

        public override MarshalByRefObject CreateInstance(Type serverType)
        {
            var native = _server.GetInterfaces().Single(i => i.IsDefined(typeof(GuidAttribute), false));
            var server = Activator.CreateInstance(_server, true);
            return (MarshalByRefObject) new ComObjectProxy(serverType, server, native, null).GetTransparentProxy();
        }
    }

    internal sealed class ComObjectProxy : RealProxy, IRemotingTypeInfo
    {
        private readonly object _server;
        private readonly Type _native;
        private readonly Type _handedOutAs;

        public ComObjectProxy(Type proxied, object server, Type native, Type handedOutAs) : base(proxied)
        {
            _server = server;
            _native = native;
            _handedOutAs = handedOutAs;
        }

        public string TypeName
        {
            get { return _native.FullName; }
            set { }
        }

        public bool CanCastTo(Type fromType, object o)
        {
            // Only the server's one Guid interface, or the interface this proxy was handed out as,
            // passes. A real COM object answers QueryInterface for every interface it implements.
            return fromType.IsInterface && (fromType == _handedOutAs || fromType.GUID == _native.GUID);
        }

        public override IMessage Invoke(IMessage msg)
        {
            var construction = msg as IConstructionCallMessage;
            if (construction != null)
                return EnterpriseServicesHelper.CreateConstructionReturnMessage(construction, (MarshalByRefObject) GetTransparentProxy());

            var call = (IMethodCallMessage) msg;
            var method = (MethodInfo) call.MethodBase;
            if (!method.DeclaringType.IsInterface)
                return new ReturnMessage(method.Invoke(_server, call.Args), null, 0, call.LogicalCallContext, call);

            var target = Slots(_native)[Slots(method.DeclaringType).IndexOf(method)];
            var clientParams = method.GetParameters();
            var nativeParams = target.GetParameters();
            var memory = new List<IntPtr>();
            try
            {
                var args = new object[nativeParams.Length];
                for (int i = 0; i < args.Length; i++)
                    args[i] = ToNative(call.Args[i], clientParams[i], nativeParams[i].ParameterType, memory);

                object result;
                try
                {
                    result = target.Invoke(_server, args);
                }
                catch (TargetInvocationException ex)
                {
                    // The server's own exception reaches the client unchanged. Across real COM
                    // only an HRESULT crosses, and the runtime builds a new exception from it.
                    return new ReturnMessage(ex.InnerException, call);
                }

                var outArgs = (object[]) call.Args.Clone();
                for (int i = 0; i < args.Length; i++)
                {
                    if (clientParams[i].ParameterType.IsByRef)
                        outArgs[i] = IsStructure(clientParams[i].ParameterType.GetElementType())
                            ? Marshal.PtrToStructure((IntPtr) args[i], clientParams[i].ParameterType.GetElementType())
                            : args[i];
                }
                return new ReturnMessage(FromNative(result, method.ReturnParameter, target.ReturnType), outArgs, outArgs.Length, call.LogicalCallContext, call);
            }
            finally
            {
                foreach (var block in memory)
                    Marshal.FreeHGlobal(block);
            }
        }

        /// <summary>An interface's methods in declaration (vtable) order.</summary>
        private static List<MethodInfo> Slots(Type iface)
        {
            return iface.GetMethods().OrderBy(m => m.MetadataToken).ToList();
        }

        private static bool IsStructure(Type type)
        {
            return type.IsValueType && !type.IsPrimitive && !type.IsEnum && type != typeof(IntPtr);
        }

        private static ICustomMarshaler CustomMarshaler(ParameterInfo parameter)
        {
            var marshalAs = (MarshalAsAttribute) parameter.GetCustomAttributes(typeof(MarshalAsAttribute), false).FirstOrDefault();
            if (marshalAs == null || marshalAs.Value != UnmanagedType.CustomMarshaler)
                return null;
            var type = marshalAs.MarshalTypeRef ?? Type.GetType(marshalAs.MarshalType, true);
            return (ICustomMarshaler) type.GetMethod("GetInstance").Invoke(null, new object[] { marshalAs.MarshalCookie ?? string.Empty });
        }

        private static object ToNative(object value, ParameterInfo client, Type native, List<IntPtr> memory)
        {
            var marshaler = CustomMarshaler(client);
            if (marshaler != null)
                return marshaler.MarshalManagedToNative(value);
            var type = client.ParameterType.IsByRef ? client.ParameterType.GetElementType() : client.ParameterType;
            if (IsStructure(type) && native == typeof(IntPtr))
            {
                var block = Marshal.AllocHGlobal(Marshal.SizeOf(type));
                memory.Add(block);
                Marshal.StructureToPtr(value, block, false);
                return block;
            }
            var plain = native.IsByRef ? native.GetElementType() : native;
            if (value != null && (plain.IsPrimitive || plain.IsEnum) && value.GetType() != plain)
                return plain.IsEnum ? Enum.ToObject(plain, value) : Convert.ChangeType(value, plain);
            return value;
        }

        private static object FromNative(object value, ParameterInfo client, Type native)
        {
            var type = client.ParameterType;
            var marshaler = CustomMarshaler(client);
            if (marshaler != null)
                return marshaler.MarshalNativeToManaged((IntPtr) value);
            if (type == typeof(void) || value == null)
                return null;
            if (type.IsInterface)
                return new ComObjectProxy(type, value, native, type).GetTransparentProxy();
            if (IsStructure(type))
            {
                var block = Marshal.AllocHGlobal(Math.Max(Marshal.SizeOf(type), Marshal.SizeOf(native)));
                try
                {
                    Marshal.StructureToPtr(value, block, false);
                    return Marshal.PtrToStructure(block, type);
                }
                finally
                {
                    Marshal.FreeHGlobal(block);
                }
            }
            return type.IsEnum ? Enum.ToObject(type, value) : Convert.ChangeType(value, type);
        }
    }
}
