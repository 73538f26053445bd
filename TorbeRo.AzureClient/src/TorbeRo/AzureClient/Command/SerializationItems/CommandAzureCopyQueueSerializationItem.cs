using System;
using System.Collections.Generic;
using System.Reflection;
using TorbeRo.AzureClient.Azure;
using TorbeRo.Client.Command.CommandQueue.SerializationItems;

namespace TorbeRo.AzureClient.Command.SerializationItems
{
    /// <summary>
    /// Represents the serialization item for Azure copy file command.
    /// </summary>
    [Obfuscation]
    public class CommandAzureCopyQueueSerializationItem : CommandCopyQueueSerializationItem
    {
        /// <summary>
        /// Gets or sets block list chunks.
        /// </summary>
        public ChunkManifest ChunkList { get; set; }
        /// <summary>
        /// Gets or sets IV.
        /// </summary>
        public byte[] IV { get; set; }
        /// <summary>
        /// Gets or sets KDF Salt.
        /// </summary>
        public byte[] KDFSalt { get; set; }
        /// <summary>
        /// Gets or sets Blob Type.
        /// </summary>
        public BlobType BlobType { get; set; }

        /// <summary>
        /// Gets or sets source date modified.
        /// </summary>
        public DateTime? SourceDateModified { get; set; }

        /// <summary>
        /// Gets or sets ETag.
        /// </summary>
        public String ETag { get; set; }

        /// <summary>
        /// Initializes a new instance of the CommandAzureCopyQueueSerializationItem class.
        /// </summary>
        public CommandAzureCopyQueueSerializationItem()
        {
        }
        /// <summary>
        /// Initializes a new instance of the CommandAzureCopyQueueSerializationItem class.
        /// </summary>
        /// <param name="ci">The cloud instances.</param>
        public CommandAzureCopyQueueSerializationItem(CommandInfo ci)
            : base(ci)
        {
        }

        /// <summary>
        /// Creates Azure copy queue serializable.
        /// </summary>
        /// <param name="cancelable">Cancelable operation.</param>
        /// <returns>Azure copy queue serializable.</returns>
        public override QueueSerializable CreateQueueSerializable(CancelToken cancelable)
        {
            // Every failure, including a failed cast of the target, is logged and turns into null,
            // so one broken saved job is skipped rather than stopping the queue restore.
            try
            {
                IEntry source = Source.CreateIOBaseObject(CloudInstances);
                // The cast runs before the null checks, so a target of the wrong type is reported
                // through the catch, not through the missing-path message.
                IOTargetObject target = (IOTargetObject)Target.CreateIOBaseObject(CloudInstances);
                if (source == null)
                {
                    Logger.b("Source path is not found: {0}. Saved command will be ignored", Source.AbsolutePath);
                    return null;
                }
                if (target == null)
                {
                    Logger.b("Destination path is not found: {0}. Saved command will be ignored", Target.AbsolutePath);
                    return null;
                }

                // The command is built with null parameters; the saved IV, salt, chunk list and
                // other state are only applied later in FillQueueSerializable.
                CopyQueueCommand copy = new CopyQueueCommand(source, target, null);
                return copy;
            }
            catch (Exception ex)
            {
                Logger.B(ex);
                return null;
            }
        }
        /// <summary>
        /// Fills Queue serializable.
        /// </summary>
        public override void FillQueueSerializable(QueueSerializable qs)
        {
            // The base fills the shared copy state first, then the Azure-specific values are laid
            // on top.
            base.FillQueueSerializable(qs);

            // Only a serializable produced by CreateQueueSerializable, a CopyQueueCommand, may be
            // passed here; any other type throws.
            CopyQueueCommand azureCs = (CopyQueueCommand)qs;
            azureCs.O(IV);
            azureCs.P(KDFSalt);
            azureCs.I(ChunkList);
            azureCs.k(BlobType);
            // Always set to true for every restored Azure copy, whatever was saved.
            azureCs.l(true);
            azureCs.J(SourceDateModified);
            azureCs.m(ETag);
        }
    }
}
