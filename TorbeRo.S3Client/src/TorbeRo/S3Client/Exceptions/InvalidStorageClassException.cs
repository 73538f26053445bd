namespace TorbeRo.S3Client.Exceptions
{
    using System;
    using System.Reflection;

    /// <summary>
    /// Exception for invalid storage class value
    /// </summary>
    [Obfuscation(ApplyToMembers = false)]
    public class InvalidStorageClassException : Exception
    {
        /// <summary>
        /// The message is passed unchanged to the base Exception and becomes the Message text shown
        /// to the user.
        /// </summary>
        public InvalidStorageClassException(string message)
            : base(message)
        {
        }
    }
}
