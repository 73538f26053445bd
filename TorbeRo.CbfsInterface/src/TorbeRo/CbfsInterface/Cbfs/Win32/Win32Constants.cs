/*
 * Holds Win32 access masks, attribute bits and share modes as uint flag enums, so callers can
 * combine and test the raw values.
 */
using System;
using System.Reflection;

namespace TorbeRo.CbfsInterface.Cbfs.Win32 {
    /// <summary>
    /// The low directory rights reuse the FileAccess bits. LIST equals READ_DATA (0x1), ADD_FILE
    /// equals WRITE_DATA (0x2), ADD_SUBDIRECTORY equals APPEND_DATA (0x4) and TRAVERSE equals
    /// EXECUTE (0x20).
    /// </summary>
    [Obfuscation, Flags]
    public enum DirectoryAccess : uint {
        LIST              = 0x001,
        ADD_FILE          = 0x002,
        ADD_SUBDIRECTORY  = 0x004,
        READ_EA           = 0x008,
        WRITE_EA          = 0x010,
        TRAVERSE          = 0x020,
        DELETE_CHILD      = 0x040,
        READ_ATTRIBUTES   = 0x080,
        WRITE_ATTRIBUTES  = 0x100,
        DELETE            = 0x00010000,
        READ_CONTROL      = 0x00020000,
        WRITE_DAC         = 0x00040000,
        WRITE_OWNER       = 0x00080000,
        SYNCHRONIZE       = 0x00100000,
        /// <summary>
        /// Equals DELETE | READ_CONTROL | WRITE_DAC | WRITE_OWNER: 0x10000 + 0x20000 + 0x40000 +
        /// 0x80000 = 0xF0000.
        /// </summary>
        STANDARD_RIGHTS_REQUIRED = 0x000F0000,
        ACCESS_SYSTEM_SECURITY   = 0x01000000
    }

    [Obfuscation, Flags]
    public enum FileAccess : uint {
        READ_DATA         = 0x01,
        WRITE_DATA        = 0x02,
        APPEND_DATA       = 0x04,
        READ_EA           = 0x8,
        WRITE_EA          = 0x10,
        EXECUTE           = 0x20,
        READ_ATTRIBUTES   = 0x80,
        WRITE_ATTRIBUTES  = 0x100,
        DELETE            = 0x00010000,
        READ_CONTROL      = 0x00020000,
        WRITE_DAC         = 0x00040000,
        WRITE_OWNER       = 0x00080000,
        SYNCHRONIZE       = 0x00100000,
        STANDARD_RIGHTS_REQUIRED  = 0x000f0000,

        /// <summary>
        /// Works out to 0x1 | 0x8 | 0x80 | 0x20000 | 0x100000 = 0x120089.
        /// </summary>
        GENERIC_READ      = (READ_DATA | READ_EA | READ_ATTRIBUTES | READ_CONTROL |
                             SYNCHRONIZE),
        /// <summary>
        /// Works out to 0x2 | 0x4 | 0x10 | 0x100 | 0x20000 | 0x100000 = 0x120116.
        /// </summary>
        GENERIC_WRITE     = (WRITE_DATA | APPEND_DATA |
                             WRITE_EA |
                             WRITE_ATTRIBUTES | READ_CONTROL |
                             SYNCHRONIZE),
        /// <summary>
        /// 0x1FF sets all nine specific bits from 0x1 to 0x100, including 0x40, which this enum
        /// does not name. The total is 0x1F01FF.
        /// </summary>
        ALL_ACCESS        = (STANDARD_RIGHTS_REQUIRED | SYNCHRONIZE | 0x1FF),

        ACCESS_SYSTEM_SECURITY  = 0x01000000,
        MAXIMUM_ALLOWED         = 0x02000000,

    }

    [Flags, Obfuscation]
    public enum FileAttributes : uint {
        READONLY            = 0x00000001,  
        HIDDEN              = 0x00000002,  
        SYSTEM              = 0x00000004,  
        DIRECTORY           = 0x00000010,  
        ARCHIVE             = 0x00000020,  
        DEVICE              = 0x00000040,  
        NORMAL              = 0x00000080,  
        TEMPORARY           = 0x00000100,   
        SPARSE_FILE         = 0x00000200,  
        REPARSE_POINT       = 0x00000400,
        COMPRESSED          = 0x00000800,  
        OFFLINE             = 0x00001000,  
        NOT_CONTENT_INDEXED = 0x00002000,  
        ENCRYPTED           = 0x00004000,  
        VIRTUAL             = 0x00010000,
        INTEGRITY_STREAM    = 0x00008000,
        NO_SCRUB_DATA       = 0x00020000  ,
        /// <summary>
        /// Every bit outside the listed ones. Those cover bits 0x1 through 0x20000, including the
        /// unnamed 0x8, so their OR is 0x3FFFF and OTHER is 0xFFFC0000.
        /// </summary>
        OTHER               = UInt32.MaxValue ^ (READONLY | HIDDEN | SYSTEM | 0x00000008 | DIRECTORY
                               | ARCHIVE | DEVICE | NORMAL | TEMPORARY | SPARSE_FILE | REPARSE_POINT 
                               | COMPRESSED | OFFLINE | NOT_CONTENT_INDEXED | ENCRYPTED | VIRTUAL | INTEGRITY_STREAM | NO_SCRUB_DATA)
    }

	[Obfuscation, Flags]
	public enum FileShare : uint {
        /// <summary>
        /// Zero grants no sharing; the flags combine, so READ | WRITE is 0x3.
        /// </summary>
        NONE    = 0x00,
        READ    = 0x01,
        WRITE   = 0x02,
        DELETE  = 0x04,
    }
}
