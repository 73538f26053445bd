/*
 * Exception for an FTP file type that cannot be handled; its message fills a resource format
 * string with the type's name.
 */
using System;
using System.Reflection;
using TorbeRo.Client.FtpClient;
using TorbeRo.Client.Properties;

namespace TorbeRo.Client.IO.Ftp
{
    [Obfuscation]
    public class UnsupportedFileTypeException : Exception
    {
        public UnsupportedFileTypeException(FileTypes fileType)
            : base(string.Format(Resources.strUnsupportedFileType, fileType.ToString()))
        {
        }
    }
}
