using System;

namespace TorbeRo.Client.SmartHeaders {
    /// <summary>
    /// Missing Priority exception
    /// </summary>
    [System.Reflection.Obfuscation]
    public class MissingPriorityException : Exception {
        /// <summary>
        /// Initializes a new instance of the <see cref="MissingPriorityException"/> class.
        /// </summary>
        /// <param name="msg">The message.</param>
        public MissingPriorityException(string msg)
            : base(msg) {
        }
    }
}
