/*
 * Writes a supplied stream into a file resolved from a folder and relative path, passing the
 * source's creation time along. For a LocalFile target the position is then set to the file's base
 * size.
 */
using System;
using System.IO;
using TorbeRo.Client.Command;

public class StreamUploadCommand : CommandBase {

        protected Stream sourceStream;
        private readonly long _size;

        public override bool IsReadOnly()
        {
            return true;
        }

        public StreamUploadCommand(StorageFolder m, string rp, StreamSourceInfo ims) {
            sourceStream = ims.GetStream();
            // The size is captured at construction for TotalBytes; Execute reads the stream's
            // length again when it runs.
            _size = ims.GetStream().Length;
            SetStatus(ims);
            SetTarget(m.GetFile(rp));
        }

    public override long TotalBytes() {
        return _size;
    }

    protected override void Execute() {
            Run().WriteSmartStream(sourceStream, sourceStream.Length, ((StreamSourceInfo) Status).GetCreatedUtc(), this);

            try {
                if (Run() is LocalFile)
                {
                    SetPosition(Run().GetBaseSize());
                }
            } catch (Exception ex) {
                Logger.b(Resources2.StringTable.GetString68(), ex);
            }
        }

        public override CommandType CommandKind() {
            return CommandType.StreamUpload;
        }

        public IOFile Run() {
            return (IOFile) Settings;
        }

        public void SetTarget(IOFile value) {
            SetSettings(value);
        }
}
