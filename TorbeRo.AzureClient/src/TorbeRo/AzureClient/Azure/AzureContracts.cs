/// <summary>
/// Declares storage contracts and value sets: blob properties that add chunk mode, optional
/// timestamp, kind, enabled flag and label to an encryption key, an item source that loads a
/// CloudItem, and enums for upload modes, block lists, blob kinds, lease state and access rights.
/// </summary>
internal interface IBlobProperties : IEncryptionKey {
    TorbeRo.AzureClient.Azure.ChunkManifest Mode { get; set; }
    System.Nullable<System.DateTime> Timestamp { get; set; }
    bool IsReady();
    TorbeRo.AzureClient.Azure.BlobType Kind { get; set; }
    bool IsEnabled { get; set; }
    string Label { get; set; }
}
public enum UploadMode : int {
    /// <summary>
    /// XmlSerializer writes and reads these one-letter names in place of the member names, so
    /// renaming them breaks existing XML.
    /// </summary>
    [System.Xml.Serialization.XmlEnum(Name="n")]
    Normal = 0,
    [System.Xml.Serialization.XmlEnum(Name="s")]
    Skip = 1,
    [System.Xml.Serialization.XmlEnum(Name="f")]
    Force = 2,
    [System.Xml.Serialization.XmlEnum(Name="u")]
    Unknown = 3,
}
public interface IItemSource : TorbeRo.Client.IO.IWebItem {
    CloudItem Load();
}
namespace TorbeRo.AzureClient.Azure {
    [System.Reflection.Obfuscation]
    public enum AzureBlockListType : int {
        Committed = 0,
        Uncommitted = 1,
        All = 2,
    }
    [System.Reflection.Obfuscation]
    public enum AzureBlockType : int {
        Committed = 0,
        Uncommitted = 1,
        Latest = 2,
        Block = 3,
    }
    [System.Reflection.Obfuscation]
    public enum BlobType : int {
        BlockBlob = 0,
        PageBlob = 1,
    }
    [System.Reflection.Obfuscation]
    public enum LeaseStatus : int {
        locked = 0,
        unlocked = 1,
    }
}
namespace TorbeRo.AzureClient.Security {
    /// <summary>
    /// Each value is a distinct bit, so rights combine with bitwise OR; for example, Read | Write
    /// is 3.
    /// </summary>
    [System.Flags]
    [System.Reflection.Obfuscation]
    public enum AccessType : int {
        None = 0,
        Read = 1,
        Write = 2,
        Delete = 4,
        List = 8,
    }
    [System.Reflection.Obfuscation]
    public enum ContainerPublicAccessType : int {
        /// <summary>
        /// Here None is 2, so the enum's default value of 0 is Container.
        /// </summary>
        Container = 0,
        Blob = 1,
        None = 2,
    }
}
