using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// The part's table of hidden content-type strings. No text of it is known here: each member holds
/// its own name as a placeholder.
/// </summary>
internal static class ContentTypes
{
    public static readonly string Default = "ContentTypes.Default";
    public static readonly string ApplicationXml = "ContentTypes.ApplicationXml";
    public static readonly string eJ = "ContentTypes.eJ";
}

/// <summary>
/// Switches for diagnosing request signing: both off unless a test or a debug session sets them.
/// </summary>
internal static class DebugMode
{
    /// <summary>When set, requests without a content type get the default one.</summary>
    public static bool ForceContentType;

    /// <summary>When set, dots in keys are percent-encoded like other reserved characters.</summary>
    public static bool EncodeDots;

    public static bool IsContentTypeForced()
    {
        return ForceContentType;
    }

    public static bool IsDotEncodingEnabled()
    {
        return EncodeDots;
    }

    /// <summary>Whether a diagnostic switch is on (the content type one).</summary>
    public static bool IsEnabled()
    {
        return ForceContentType;
    }
}

/// <summary>Opens local files for the client (005's file operations).</summary>
internal static class FileStreamFactory
{
    public static Stream Open(string path)
    {
        return Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
    }

    public static Stream Open(string path, FileMode mode, FileAccess access, FileShare share)
    {
        return FileOperations.A(path, mode, access, share);
    }
}

/// <summary>Reads an RSA key written in PEM form (PKCS#1 "RSA PRIVATE KEY" or "PUBLIC KEY").</summary>
internal static class PemFormat
{
    /// <summary>
    /// The RSA key of the PEM text; null when the text holds no key of the kind asked for
    /// (private or public).
    /// </summary>
    public static RSACryptoServiceProvider DecodePEMKey(string pem, bool isPrivate)
    {
        string body = ExtractBody(pem, isPrivate ? "RSA PRIVATE KEY" : "PUBLIC KEY");
        if (body == null)
        {
            return null;
        }
        byte[] der = Convert.FromBase64String(body);
        RSAParameters parameters = isPrivate ? ReadPrivateKey(der) : ReadPublicKey(der);
        RSACryptoServiceProvider rsa = new RSACryptoServiceProvider();
        rsa.ImportParameters(parameters);
        return rsa;
    }

    private static string ExtractBody(string pem, string label)
    {
        string begin = "-----BEGIN " + label + "-----";
        string end = "-----END " + label + "-----";
        int start = pem.IndexOf(begin, StringComparison.Ordinal);
        int stop = pem.IndexOf(end, StringComparison.Ordinal);
        if (start < 0 || stop < start)
        {
            return null;
        }
        StringBuilder text = new StringBuilder();
        foreach (string line in pem.Substring(start + begin.Length, stop - start - begin.Length).Split('\n'))
        {
            string trimmed = line.Trim();
            // Header lines ("Proc-Type: ...") are not part of the key.
            if (trimmed.Length > 0 && trimmed.IndexOf(':') < 0)
            {
                text.Append(trimmed);
            }
        }
        return text.ToString();
    }

    /// <summary>PKCS#1 RSAPrivateKey: version, n, e, d, p, q, dp, dq, qinv.</summary>
    private static RSAParameters ReadPrivateKey(byte[] der)
    {
        DerReader reader = new DerReader(der);
        reader.EnterSequence();
        reader.ReadInteger();
        RSAParameters p = new RSAParameters();
        p.Modulus = reader.ReadInteger();
        p.Exponent = reader.ReadInteger();
        p.D = Pad(reader.ReadInteger(), p.Modulus.Length);
        int half = (p.Modulus.Length + 1) / 2;
        p.P = Pad(reader.ReadInteger(), half);
        p.Q = Pad(reader.ReadInteger(), half);
        p.DP = Pad(reader.ReadInteger(), half);
        p.DQ = Pad(reader.ReadInteger(), half);
        p.InverseQ = Pad(reader.ReadInteger(), half);
        return p;
    }

    /// <summary>SubjectPublicKeyInfo: the algorithm, then the RSAPublicKey (n, e) in a bit string.</summary>
    private static RSAParameters ReadPublicKey(byte[] der)
    {
        DerReader reader = new DerReader(der);
        reader.EnterSequence();
        reader.Skip();
        byte[] bits = reader.ReadBitString();
        DerReader inner = new DerReader(bits);
        inner.EnterSequence();
        RSAParameters p = new RSAParameters();
        p.Modulus = inner.ReadInteger();
        p.Exponent = inner.ReadInteger();
        return p;
    }

    /// <summary>Left-pads with zeros to the length the RSA parameters need.</summary>
    private static byte[] Pad(byte[] value, int length)
    {
        if (value.Length >= length)
        {
            return value;
        }
        byte[] padded = new byte[length];
        Buffer.BlockCopy(value, 0, padded, length - value.Length, value.Length);
        return padded;
    }

    private sealed class DerReader
    {
        private readonly byte[] data;
        private int position;

        public DerReader(byte[] data)
        {
            this.data = data;
        }

        public void EnterSequence()
        {
            Expect(0x30);
            ReadLength();
        }

        public void Skip()
        {
            position++;
            int length = ReadLength();
            position += length;
        }

        /// <summary>An INTEGER without the sign byte DER adds to positive values.</summary>
        public byte[] ReadInteger()
        {
            Expect(0x02);
            int length = ReadLength();
            int start = position;
            position += length;
            while (length > 1 && data[start] == 0)
            {
                start++;
                length--;
            }
            byte[] value = new byte[length];
            Buffer.BlockCopy(data, start, value, 0, length);
            return value;
        }

        public byte[] ReadBitString()
        {
            Expect(0x03);
            int length = ReadLength();
            // The first byte counts the unused bits of the last byte (0 for keys).
            byte[] value = new byte[length - 1];
            Buffer.BlockCopy(data, position + 1, value, 0, length - 1);
            position += length;
            return value;
        }

        private void Expect(byte tag)
        {
            if (data[position] != tag)
            {
                throw new CryptographicException("Unexpected DER tag " + data[position] + " at " + position);
            }
            position++;
        }

        private int ReadLength()
        {
            int first = data[position++];
            if (first < 0x80)
            {
                return first;
            }
            int count = first & 0x7F;
            int length = 0;
            for (int i = 0; i < count; i++)
            {
                length = (length << 8) | data[position++];
            }
            return length;
        }
    }
}

/// <summary>The node kinds of the S3 usage tree under this part's names (005's NodeState).</summary>
internal static class NodeKinds
{
    public const NodeState Generic = NodeState.Root;
    public const NodeState FolderFiles = NodeState.Container;
    public const NodeState File = NodeState.Folder;
    public const NodeState AllFiles = NodeState.Files;
    public const NodeState FolderFilesSpcacialShared = NodeState.SharedContainer;
}

/// <summary>
/// The principal a user gives by name: an e-mail address names a customer by e-mail, a predefined
/// principal (all users, log delivery ...) is found by its name, any other text is taken as a
/// canonical user id.
/// </summary>
internal static class PrincipalResolver
{
    public static TorbeRo.Base.Data.ACLPrincipal Resolve(string name, bool isGroup)
    {
        if (!string.IsNullOrEmpty(name) && name.IndexOf('@') > 0)
        {
            return new TorbeRo.Base.Data.AmazonCustomerByEmail(name);
        }
        foreach (TorbeRo.Base.Data.ACLPrincipal principal in AclConstants.PredefinedPrincipals.AllPrincipals)
        {
            if (string.Equals(principal.Name, name, StringComparison.OrdinalIgnoreCase))
            {
                return principal;
            }
        }
        return new TorbeRo.Base.Data.ACLPrincipal(name, name, isGroup);
    }
}

/// <summary>
/// An object key that may name one version of the object: "key?versionId=id" (the query form S3
/// addresses versions with). Without that suffix the key names the current version.
/// </summary>
internal class VersionedKey
{
    private const string Separator = "?versionId=";
    private readonly string key;
    private readonly string version;

    public VersionedKey(string text)
    {
        int index = text == null ? -1 : text.LastIndexOf(Separator, StringComparison.Ordinal);
        if (index < 0)
        {
            key = text;
            return;
        }
        key = text.Substring(0, index);
        version = text.Substring(index + Separator.Length);
    }

    public string GetKey()
    {
        return key;
    }

    public bool HasVersion()
    {
        return !string.IsNullOrEmpty(version);
    }

    public string GetVersion()
    {
        return version;
    }
}

/// <summary>
/// The parts of a signed object link: its path, the signature (the Signature query value) and the
/// rest of the query. A link whose host names the bucket (bucket.service-host) is host style; a
/// link with the bucket as the first path part is path style.
/// </summary>
internal class UrlSignatureParts
{
    private const string SignatureName = "Signature";
    private readonly Uri uri;
    private readonly string signature;
    private readonly string query;

    public UrlSignatureParts(string url)
    {
        uri = new Uri(url);
        System.Text.StringBuilder rest = new System.Text.StringBuilder();
        foreach (string pair in uri.Query.TrimStart('?').Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries))
        {
            int eq = pair.IndexOf('=');
            string name = eq < 0 ? pair : pair.Substring(0, eq);
            if (string.Equals(name, SignatureName, StringComparison.Ordinal))
            {
                signature = eq < 0 ? string.Empty : pair.Substring(eq + 1);
                continue;
            }
            if (rest.Length > 0)
                rest.Append('&');
            rest.Append(pair);
        }
        query = rest.ToString();
    }

    public string GetSignature()
    {
        return signature;
    }

    public string GetPath()
    {
        return uri.AbsolutePath;
    }

    public string GetQuery()
    {
        return query;
    }

    /// <summary>True when the host has a label before the service host (bucket.s3.example.com).</summary>
    public bool IsHostStyle()
    {
        return uri.HostNameType == UriHostNameType.Dns && uri.Host.Split('.').Length > 3;
    }
}

/// <summary>
/// The scope of an upload rule under this part's names: the values of 005's SortOrder, the kind of
/// the rule's path filter (all buckets, own buckets, others, the listed ones, all but the listed).
/// </summary>
internal static class PermissionScopes
{
    public const SortOrder All = SortOrder.None;
    public const SortOrder Roots = SortOrder.NameAscending;
    public const SortOrder NonRoots = SortOrder.NameDescending;
    public const SortOrder Selected = SortOrder.SizeAscending;
    public const SortOrder NotSelected = SortOrder.SizeDescending;
}

/// <summary>
/// Whether a bucket delete keeps the object versions, and the counter of the version batches the
/// delete waits for.
/// </summary>
public class PreserveVersionOption : OperationParams
{
    private readonly bool preserve;
    private PendingCounter batches;

    public PreserveVersionOption(bool preserve)
    {
        this.preserve = preserve;
    }

    public bool IsPreserved()
    {
        return preserve;
    }

    public void SetPermissionSet(PendingCounter value)
    {
        batches = value;
    }

    public PendingCounter GetPermissionSet()
    {
        return batches;
    }
}

/// <summary>Writes a date header into an upload's headers (005's PathHelper form).</summary>
internal static class HeaderHelper
{
    public static void AddHeader(ref CaseInsensitiveDictionary headers, DateTime value, string name)
    {
        PathHelper.A(ref headers, value, name);
    }
}

/// <summary>
/// A part of another stream: length bytes from offset. A seekable source is positioned at the
/// offset (and can be rewound to the part's start); an unseekable one is read up to it.
/// </summary>
internal sealed class PartStreamReader : Stream
{
    private readonly Stream source;
    private readonly long length;
    private readonly long offset;
    private long position;

    public PartStreamReader(Stream source, long length, long offset)
    {
        this.source = source;
        this.length = length;
        this.offset = offset;
        if (source.CanSeek)
        {
            source.Position = offset;
        }
        else
        {
            byte[] skip = new byte[81920];
            long left = offset;
            while (left > 0)
            {
                int n = source.Read(skip, 0, (int)Math.Min(skip.Length, left));
                if (n <= 0)
                    break;
                left -= n;
            }
        }
    }

    public override bool CanRead { get { return true; } }
    public override bool CanSeek { get { return source.CanSeek; } }
    public override bool CanWrite { get { return false; } }
    public override long Length { get { return length; } }

    public override long Position
    {
        get { return position; }
        set { Seek(value, SeekOrigin.Begin); }
    }

    public override int Read(byte[] buffer, int index, int count)
    {
        long left = length - position;
        if (left <= 0)
            return 0;
        int n = source.Read(buffer, index, (int)Math.Min(count, left));
        position += n;
        return n;
    }

    public override long Seek(long value, SeekOrigin origin)
    {
        long target = origin == SeekOrigin.Begin ? value : origin == SeekOrigin.Current ? position + value : length + value;
        source.Position = offset + target;
        position = target;
        return position;
    }

    public override void Flush() { }
    public override void SetLength(long value) { throw new NotSupportedException(); }
    public override void Write(byte[] buffer, int index, int count) { throw new NotSupportedException(); }
}

/// <summary>The states of a log import under this part's names (005's LoaderState).</summary>
internal static class TaskStates
{
    public const TorbeRo.Client.Log.LoaderState None = TorbeRo.Client.Log.LoaderState.Ready;
    public const TorbeRo.Client.Log.LoaderState ReadingCache = TorbeRo.Client.Log.LoaderState.Loading;
    public const TorbeRo.Client.Log.LoaderState Downloading = TorbeRo.Client.Log.LoaderState.Loading;
}
