/*
 * Gives names to Windows error codes as static uint fields: mostly Win32 system errors, plus
 * WAIT_TIMEOUT, three Winsock codes and one code with its high bits set. Callers compare against
 * or return these values by name instead of writing raw numbers.
 */
using System.Reflection;

namespace TorbeRo.CbfsInterface.Cbfs.Win32
{
	/// <summary>
	/// The fields are static rather than const, so they cannot appear as switch case labels;
	/// compare them with == instead.
	/// </summary>
	[Obfuscation]
	internal class Error
	{
		/// <summary>
		/// ERROR_SUCCESS and NO_ERROR share the value 0, so a check against either one accepts the
		/// same result.
		/// </summary>
		public static uint ERROR_SUCCESS = 0;

		public static uint NO_ERROR = 0;

		public static uint ERROR_INVALID_FUNCTION = 1;

		public static uint ERROR_FILE_NOT_FOUND = 2;

		public static uint ERROR_PATH_NOT_FOUND = 3;

		/// <summary>
		/// The values are not contiguous: 10 and 11 are skipped here and later gaps are wider, so
		/// code must not assume every number in a range has a named field.
		/// </summary>
		public static uint ERROR_TOO_MANY_OPEN_FILES = 4;

		public static uint ERROR_ACCESS_DENIED = 5;

		public static uint ERROR_INVALID_HANDLE = 6;

		public static uint ERROR_ARENA_TRASHED = 7;

		public static uint ERROR_NOT_ENOUGH_MEMORY = 8;

		public static uint ERROR_INVALID_BLOCK = 9;

		public static uint ERROR_INVALID_ACCESS = 12;

		public static uint ERROR_INVALID_DATA = 13;

		public static uint ERROR_OUTOFMEMORY = 14;

		public static uint ERROR_INVALID_DRIVE = 15;

		public static uint ERROR_CURRENT_DIRECTORY = 16;

		public static uint ERROR_NOT_SAME_DEVICE = 17;

		public static uint ERROR_NO_MORE_FILES = 18;

		public static uint ERROR_WRITE_PROTECT = 19;

		public static uint ERROR_BAD_UNIT = 20;

		public static uint ERROR_NOT_READY = 21;

		public static uint ERROR_BAD_COMMAND = 22;

		public static uint ERROR_CRC = 23;

		public static uint ERROR_SEEK = 24;

		public static uint ERROR_SECTOR_NOT_FOUND = 27;

		public static uint ERROR_WRITE_FAULT = 29;

		public static uint ERROR_READ_FAULT = 30;

		public static uint ERROR_GEN_FAILURE = 31;

		public static uint ERROR_SHARING_VIOLATION = 32;

		public static uint ERROR_LOCK_VIOLATION = 33;

		public static uint ERROR_SHARING_BUFFER_EXCEEDED = 36;

		public static uint ERROR_HANDLE_EOF = 38;

		/// <summary>
		/// ERROR_HANDLE_DISK_FULL (39) and ERROR_DISK_FULL (112) are separate codes, so a full-disk
		/// check that should cover both must test each one.
		/// </summary>
		public static uint ERROR_HANDLE_DISK_FULL = 39;

		public static uint ERROR_NOT_SUPPORTED = 50;

		public static uint ERROR_REM_NOT_LIST = 51;

		public static uint ERROR_BAD_NETPATH = 53;

		public static uint ERROR_DEV_NOT_EXIST = 55;

		public static uint ERROR_BAD_NET_RESP = 58;

		public static uint ERROR_UNEXP_NET_ERR = 59;

		public static uint ERROR_NETNAME_DELETED = 64;

		public static uint ERROR_NETWORK_ACCESS_DENIED = 65;

		public static uint ERROR_BAD_NET_NAME = 67;

		/// <summary>
		/// ERROR_FILE_EXISTS (80) differs from ERROR_ALREADY_EXISTS (183), so an existence check
		/// must name the specific code it expects.
		/// </summary>
		public static uint ERROR_FILE_EXISTS = 80;

		public static uint ERROR_CANNOT_MAKE = 82;

		public static uint ERROR_ALREADY_ASSIGNED = 85;

		public static uint ERROR_INVALID_PASSWORD = 86;

		public static uint ERROR_INVALID_PARAMETER = 87;

		public static uint ERROR_NET_WRITE_FAULT = 88;

		public static uint ERROR_DRIVE_LOCKED = 108;

		public static uint ERROR_OPEN_FAILED = 110;

		public static uint ERROR_BUFFER_OVERFLOW = 111;

		public static uint ERROR_DISK_FULL = 112;

		public static uint ERROR_CALL_NOT_IMPLEMENTED = 120;

		public static uint ERROR_INSUFFICIENT_BUFFER = 122;

		public static uint ERROR_INVALID_NAME = 123;

		public static uint ERROR_NEGATIVE_SEEK = 131;

		public static uint ERROR_SEEK_ON_DEVICE = 132;

		public static uint ERROR_DIR_NOT_EMPTY = 145;

		public static uint ERROR_LABEL_TOO_LONG = 154;

		public static uint ERROR_BAD_PATHNAME = 161;

		public static uint ERROR_LOCK_FAILED = 167;

		public static uint ERROR_BUSY = 170;

		public static uint ERROR_ALREADY_EXISTS = 183;

		public static uint ERROR_FILENAME_EXCED_RANGE = 206;

		public static uint ERROR_FILE_TOO_LARGE = 223;

		/// <summary>
		/// ERROR_MORE_DATA (234) is distinct from ERROR_BUFFER_OVERFLOW (111) and
		/// ERROR_INSUFFICIENT_BUFFER (122); each buffer-size case has its own number.
		/// </summary>
		public static uint ERROR_MORE_DATA = 234;

		public static uint ERROR_INVALID_EA_NAME = 254;

		/// <summary>
		/// WAIT_TIMEOUT has no ERROR_ prefix but is an ordinary code value, 258, in the same
		/// numbering.
		/// </summary>
		public static uint WAIT_TIMEOUT = 258;

		public static uint ERROR_CANNOT_COPY = 266;

		public static uint ERROR_DIRECTORY = 267;

		public static uint ERROR_DELETE_PENDING = 303;

		public static uint ERROR_UNSUPPORTED_COMPRESSION = 618;

		public static uint ERROR_FILE_SYSTEM_LIMITATION = 665;

		public static uint ERROR_OPERATION_ABORTED = 995;

		public static uint ERROR_NOACCESS = 998;

		public static uint ERROR_INVALID_FLAGS = 1004;

		public static uint ERROR_FILE_INVALID = 1006;

		public static uint ERROR_NOTIFY_ENUM_DIR = 1022;

		public static uint ERROR_IO_DEVICE = 1117;

		public static uint ERROR_TOO_MANY_LINKS = 1142;

		public static uint ERROR_CONNECTION_UNAVAIL = 1201;

		public static uint ERROR_RETRY = 1237;

		public static uint ERROR_FILE_CORRUPT = 1392;

		public static uint ERROR_DISK_CORRUPT = 1393;

		public static uint ERROR_NO_SYSTEM_RESOURCES = 1450;

		public static uint ERROR_ENCRYPTION_FAILED = 6000;

		public static uint ERROR_DECRYPTION_FAILED = 6001;

		public static uint ERROR_FILE_ENCRYPTED = 6002;

		public static uint ERROR_NO_EFS = 6004;

		public static uint ERROR_WRONG_EFS = 6005;

		public static uint ERROR_NO_USER_KEYS = 6006;

		public static uint ERROR_FILE_NOT_ENCRYPTED = 6007;

		public static uint ERROR_FILE_READ_ONLY = 6009;

		public static uint ERROR_VOLUME_NOT_SUPPORT_EFS = 6014;

		public static uint ERROR_EFS_DISABLED = 6015;

		/// <summary>
		/// From here on the values are Winsock codes at 10000 and above, not the small system error
		/// numbers.
		/// </summary>
		public static uint WSAEINTR = 10004;

		public static uint WSAEBADF = 10009;

		public static uint WSATRY_AGAIN = 11002;

		/// <summary>
		/// 3758096963 is the only value here above int.MaxValue (2147483647), so it fits only
		/// because the fields are uint; converting it to int needs an unchecked cast and yields a
		/// negative number.
		/// </summary>
		public static uint ERROR_AUTHENTICODE_TRUST_NOT_ESTABLISHED = 3758096963;
	}
}
