/*
 * Turns the error records from a PowerShell run into one exception: the message joins each
 * record's exception message, one per line, and a lone record also becomes the inner exception.
 */
using System;
using System.Collections.Generic;
using System.Management.Automation;
using System.Reflection;
using System.Text;

namespace TorbeRo.Base.Powershell
{
    [Obfuscation]
    public class PowerShellErrorException: Exception
    {
        static string BuildErrorMessage(IEnumerable<ErrorRecord> errorRecords)
        {
            var s = new StringBuilder();
            foreach (var d in errorRecords)
            {
                s.Append(d.Exception.Message);
                s.AppendLine();
            }

            return s.ToString();
        }

        static Exception GetInnerException(PSDataCollection<ErrorRecord> errors)
        {
            // Zero or several records give no inner exception.
            if (errors.Count == 1)
                return errors[0].Exception;
            return null;
        }

        public PowerShellErrorException(PSDataCollection<ErrorRecord> errors)
            : base(BuildErrorMessage(errors), GetInnerException(errors))
        {
            ErrorRecords = new List<ErrorRecord>(errors);

            // With no inner exception to hold them, each record's exception is passed to Logger2
            // with its message.
            if (ErrorRecords.Count != 1)
            {
                foreach (ErrorRecord error in ErrorRecords)
                    Logger2.Error(error.Exception.Message, error.Exception);
            }
        }

        public List<ErrorRecord> ErrorRecords { get; private set; }
    }
}
