/*
 * Serializable record of one operation: its OperationType, source and destination strings, error
 * text, size and percent, all plain settable properties with no validation.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;

namespace TorbeRo.Drive.Remote
{
    [Serializable]
    [Obfuscation]
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public class OperationInfo
    {
        public OperationType CommandType { get; set; }
        public string Source { get; set; }
        public string Destination { get; set; }
        public string Error { get; set; }
        public long Size { get; set; }
        public int Percent { get; set; }
    }
}
