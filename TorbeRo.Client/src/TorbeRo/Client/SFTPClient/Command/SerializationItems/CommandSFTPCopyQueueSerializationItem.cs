/*
 * Rebuilds a queued SFTP copy command from its saved form. CreateQueueSerializable resolves the
 * saved source and target against the stored cloud instances. It logs and returns null when either
 * is missing or any step throws, so the saved entry is skipped. FillQueueSerializable then copies
 * the upload ID onto the CopyQueueCommand.
 */
using TorbeRo.Client.Command.CommandQueue;
using TorbeRo.Client.Command.CommandQueue.SerializationItems;
using System.Reflection;

namespace TorbeRo.Client.SFTPClient.Command.SerializationItems
{
    [Obfuscation]
    public class CommandSFTPCopyQueueSerializationItem : CommandCopyQueueSerializationItem
    {
        public CommandSFTPCopyQueueSerializationItem() { }

        public CommandSFTPCopyQueueSerializationItem(InstanceList ci)
            : base(ci)
        { }

        public override IQueueItemSerializer CreateQueueSerializable(CancelToken cancelable)
        {
            try
            {
                CloudNode source = this.Source.CreateIOBaseObject(this.CloudInstances);
                // A target that resolves to something other than a StorageFolder makes this cast
                // throw, and the catch below turns that into null.
                StorageFolder destination = (StorageFolder)this.Target.CreateIOBaseObject(this.CloudInstances);

                if (source == null)
                {
                    Logger.Warn("Source path is not found: {0}. Saved command will be ignored", this.Source.AbsolutePath);
                    return null;
                }
                else if (destination == null)
                {
                    Logger.Warn("Destination path is not found: {0}. Saved command will be ignored", this.Target.AbsolutePath);
                    return null;
                }

                var ret = new CopyQueueCommand(source, destination, null);
                return ret;
            }
            catch (System.Exception ex)
            {
                Logger.Error(ex);
                return null;
            }
        }

        public string UploadID { get; set; }

        /// <summary>
        /// The serializer passed in must be a CopyQueueCommand, or the cast after the base call
        /// throws.
        /// </summary>
        public override void FillQueueSerializable(IQueueItemSerializer qs)
        {
            base.FillQueueSerializable(qs);
            ((CopyQueueCommand)qs).SetUploadID(this.UploadID);
        }
    }
}
