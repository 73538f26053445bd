/*
 * Command that opens the IOFile held as Settings and passes that stream, the stream from the
 * StreamSourceInfo and the command as cancel token to Base64Helper.A.
 */
using System.IO;
using TorbeRo.Client.Command;

public class StreamDownloadCommand : CommandBase {

        protected Stream sourceStream;

        public override bool IsReadOnly()
        {
            return true;
        }

        public StreamDownloadCommand(IOFile file, StreamSourceInfo source) {
            SetTarget(file);
            SetStatus(source);
            // Taken once at construction; Execute disposes only the stream it opens, not this one.
            sourceStream = source.GetStream();
        }

        protected override void Execute() {
            using (Stream stream = Run().OpenStream(this)) {
                Base64Helper.A(stream, sourceStream, (CancelToken) this, false);
            }
        }

        public override CommandType CommandKind() {
            return CommandType.StreamDownload;
        }

        public IOFile Run() {
            return (IOFile) Settings;
        }

        public void SetTarget(IOFile value) {
            SetSettings(value);
        }
}
