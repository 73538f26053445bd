/*
 * Declares general delegate types for zero to five arguments, one family that returns a result and
 * one that returns nothing, together with the LoggingLevel and CloudType enums.
 */
using System.Reflection;

namespace TorbeRo.Base
{
    #region types

    /// <summary>
    /// The Combiner2 overloads differ only by generic arity, so the compiler chooses one by the
    /// count of type arguments; TResult always comes last, so Combiner2&lt;int, string&gt; takes an
    /// int and returns a string.
    /// </summary>
    [Obfuscation]
    public delegate TResult Combiner2<TResult>();

    [Obfuscation]
    public delegate TResult Combiner2<T0, TResult>(T0 item0);

    [Obfuscation]
    public delegate TResult Combiner2<T0, T1, TResult>(T0 item0, T1 item1);

    [Obfuscation]
    public delegate TResult Combiner2<T0, T1, T2, TResult>(T0 item0, T1 item1, T2 item2);

    [Obfuscation]
    public delegate TResult Combiner2<T0, T1, T2, T3, TResult>(T0 item0, T1 item1, T2 item2, T3 item3);

    [Obfuscation]
    public delegate TResult Combiner2<T0, T1, T2, T3, T4, TResult>(T0 item0, T1 item1, T2 item2, T3 item3, T4 item4);

    /// <summary>
    /// Operation mirrors Combiner2 without a result and takes zero to five arguments.
    /// </summary>
    [Obfuscation]
    public delegate void Operation();

    [Obfuscation]
    public delegate void Operation<T0>(T0 item0);

    [Obfuscation]
    public delegate void Operation<T0, T1>(T0 item0, T1 item1);

    [Obfuscation]
    public delegate void Operation<T0, T1, T2>(T0 item0, T1 item1, T2 item2);

    [Obfuscation]
    public delegate void Operation<T0, T1, T2, T3>(T0 item0, T1 item1, T2 item2, T3 item3);

    [Obfuscation]
    public delegate void Operation<T0, T1, T2, T3, T4>(T0 item0, T1 item1, T2 item2, T3 item3, T4 item4);

    [Obfuscation]
    public enum LoggingLevel
    {
        /// <summary>
        /// Values rise with severity from Trace at -1 to Fatal at 4, with NoLog highest at 5, so
        /// Debug being zero means a default-initialized level is Debug.
        /// </summary>
        Trace = -1,
        Debug = 0,
        Info = 1,
        Warning = 2,
        Error = 3,
        Fatal = 4,
        NoLog = 5
    }

    [Obfuscation]
    public enum CloudType
    {
        /// <summary>
        /// Only Unknown has an explicit value; each later member takes the previous value plus one,
        /// so PhysicalFile is 1 and S3 is 2, and inserting or reordering members shifts every
        /// number after it.
        /// </summary>
        Unknown = 0,
        PhysicalFile,
        S3,
        SSDS,
        SharePoint,
        Ftp,
        Sun,
        Azure,
        SecurityGateway,
        Nirvanix,
        Walrus,
        Google,
        Dunkel,
        Mezeo,
        Scality,
        Tiscali,
        HostEurope,
        Seeweb,
        GDocs,
        Connectria,
        OpenStack,
        RackSpace,
        Clodo,
        HPCloud,
        HPHelion,
        Haylix,
        GreenQloud,
        Cloudian,
        Constant,
        Glacier,
        DreamObjects,
        EasyStorage,
        Aruba,
        SFTP,
        Hitachi,
        S3Compatible,
        SoftLayer,
        HavenCo,
        ThinkOn,
        CloudWatt,
        LeoNovus,
        IDCFrontier,
        Mandic,
        Dedup,
        QNAP,
        S3Chinese,
        GlacierChinese,
        DDN,
        CloudIt,
        BackblazeB2,
        Dropbox,
        OpenStackDhcs,
        OpenStack002,
        OpenStackV2,
        OpenStackV3,
        AwsIndia,
        IBMBluemix,
        AmazonCloudDriveCbl,
        Alfresco,
        GoogleDrive,
        OneDrive,
        OneDriveForBusiness,
        GoogleStorageRrs,
        WasabiStorage,
        YandexDisk
    }

    #endregion
}
