using TorbeRo.AzureClient.Azure;

namespace TorbeRo.AzureClient.Command
{
    /// <summary>
    /// The parameters a transfer command carries for Azure (its Tag): the kind of blob to write. A
    /// copy records the source's blob type here, and an upload reads it to choose between the
    /// block-blob and the page-blob path.
    /// </summary>
    public class BlobCommand
    {
        private BlobType m_blobType;

        public BlobType BlobType
        {
            get { return m_blobType; }
            set { m_blobType = value; }
        }
    }
}
