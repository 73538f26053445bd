/*
 * Supplies encryption parameters for a file by parsing a chunk manifest from its headers, taking
 * the entry under the header map's ETag name when present and otherwise the LastModified one;
 * algorithm, key size and IV come from that manifest.
 */
using System.Collections.Generic;
using TorbeRo.Base.HttpUtil;
using TorbeRo.Client.Chunks;
using TorbeRo.Client.Security;

public class ManifestEncryptionReader : IContextProvider
{
    private IOFile _file;

    public EncryptionParameters Context()
    {
        _file.EnsureEncrypted();
        var headers = (Dictionary<string, HttpFileHeader>)_file.Headers;
        ChunkManifest manifest;
        if (headers.ContainsKey(_file.GetHeaderMap().ETag()))
            manifest = ChunkManifest.CreateFromHeaders(headers[_file.GetHeaderMap().ETag()].Value);
        else
            manifest = ChunkManifest.CreateFromHeaders(headers[_file.GetHeaderMap().LastModified()].Value);
        return new EncryptionParameters(manifest.EncryptionInfo.Algo, manifest.EncryptionInfo.KeySize, manifest.EncryptionInfo.IV, null);
    }

    public ManifestEncryptionReader(IOFile file)
    {
        _file = file;
    }
}
