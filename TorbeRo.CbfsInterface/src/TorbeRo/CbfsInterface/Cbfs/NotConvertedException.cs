using System;

namespace TorbeRo.CbfsInterface.Cbfs
{
    /// <summary>
    /// Wraps an exception that carries no driver error code yet; the host logs and converts the
    /// inner exception.
    /// </summary>
    public class NotConvertedException : Exception
    {
        public NotConvertedException(Exception innerException)
            : base(innerException.Message, innerException)
        {
        }
    }
}
