/*
 * Command that, when run, works on its location as a file and subscribes RaiseProgress to its
 * completion; it reports an empty etag and the Execute kind.
 */
using System;

namespace TorbeRo.Client.Command.Execute
{

    class ExecuteCommand : CommandBase
    {
        public ExecuteCommand(CloudNode node, StorageFolder folder) : base(node, folder) { }
        public ExecuteCommand(object errorInfo)
            : base(errorInfo)
        {
        }

        /// <summary>
        /// Location must be both a LocalFile and an IOFile, or these casts throw
        /// InvalidCastException.
        /// </summary>
        protected override void Execute()
        {
            ((LocalFile)(object)location).D();
            ((IOFile)(object)location).AddCompleted(new EventHandler(RaiseProgress));
            ((IOFile)(object)location).SupportsTimestamps();
        }

        public override string Etag()
        {
            // The same empty etag is returned whatever node or folder was given.
            return String.Empty;
        }

        public override CommandType CommandKind()
        { return CommandType.Execute; }
    }
}
