/*
 * Relays a remote server's MessageArrived and DriveStatusChanged events to local subscribers.
 * AttachClient subscribes this object's two handlers to the server. Each handler forwards its
 * arguments to the matching event of this object and does nothing when no one is subscribed.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

#pragma warning disable 168  

namespace TorbeRo.Drive.Remote
{
    [Serializable]
    [Obfuscation]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class EventsProxy : MarshalByRefObject
    {
        /// <summary>
        /// Returning null gives this remoting object a lease that never expires, so the server can
        /// keep calling its handlers.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public event MessageArrivedEvent MessageArrived;
        public event DriveStatusChangedEvent DriveStatusChanged;

        public void AttachClient(IRemoteServer remoteServer)
        {
            remoteServer.MessageArrived += LocallyHandleMessageArrived;
            remoteServer.DriveStatusChanged += LocallyHandleDriveStatusChanged;
        }

        public void LocallyHandleMessageArrived(String Message)
        {
            if (MessageArrived == null)
            {
                return;
            }
            MessageArrived(Message);
        }

        public void LocallyHandleDriveStatusChanged(string driveSettingsID, DriveStatus driveStatus)
        {
            if (DriveStatusChanged == null)
            {
                return;
            }
            DriveStatusChanged(driveSettingsID, driveStatus);
        }
    }
}

#pragma warning restore 168
