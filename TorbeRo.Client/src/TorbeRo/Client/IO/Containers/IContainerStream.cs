namespace TorbeRo.Client.IO.Containers
{
    /// <summary>
    /// A container file: one file's data with the header that tells whether it is encrypted and
    /// compressed, and its plain length.
    /// </summary>
    public interface IContainerStream
    {
        bool IsEncrypted { get; }

        bool IsCompressed { get; }

        long GetDataLength();

        void Finish();
    }
}
