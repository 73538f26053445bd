using System.Runtime.CompilerServices;

// The tests check the reply-to-exception mapping (BlobStorageClient.ToException) directly.
[assembly: InternalsVisibleTo("TorbeRo.Tests")]
