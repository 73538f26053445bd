/*
 * Stores a queued Glacier get-inventory command as its path, job ID, instance name and idle flag,
 * and rebuilds a DelayedCommand from them. CreateQueueSerializable looks up the instance in
 * CloudInstances, opens the path, wraps the job ID in a JobRequest and builds the command from
 * that.
 */
using CloudInstanceSet = InstanceList;
using IQueueSerializable = IQueueItemSerializer;
using InventoryQueueItem = DelayedCommand;
using System.Reflection;
using TorbeRo.Client.Command;
using TorbeRo.Client.Command.CommandQueue;

namespace TorbeRo.S3Client.Glacier.Command
{
    [Obfuscation]
    public class CommandGlacierGetInventoryQueueSerializationItem : QueueSerializationItemBase
    {
        public string AbsolutePath { get; set; }

        public string JobID { get; set; }

        public bool IdleMode { get; set; }

        public string Instance { get; set; }

        public CommandGlacierGetInventoryQueueSerializationItem()
        {
        }

        public CommandGlacierGetInventoryQueueSerializationItem(CloudInstanceSet ci) : base(ci)
        {
        }

        public override IQueueSerializable CreateQueueSerializable(CancelToken cancelable)
        {
            try
            {
                // Only idle-mode items are rebuilt; any other item is logged and dropped by
                // returning null.
                if (!IdleMode)
                {
                    LogFacade.WarnFormat5("Get inventory command for {0} must be in idle mode only", AbsolutePath);
                    return null;
                }
                StorageProviderBase inst = FindInstance(CloudInstances, Instance);
                // The cast throws if the opened node is not an ArchiveRecordContext, and the catch
                // below turns that into null.
                var obj = (ArchiveRecordContext)inst.OpenPath(AbsolutePath, true);
                var param = new JobRequest() { JobId = JobID };
                var cmd = new InventoryQueueItem(obj, param);
                cmd.BU(IdleMode);
                return cmd;
            }
            catch (System.Exception e)
            {
                LogFacade.Error3(e);
                return null;
            }
        }
    }
}
