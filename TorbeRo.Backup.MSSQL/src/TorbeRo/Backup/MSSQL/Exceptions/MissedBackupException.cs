/*
 * Plain exception with just a parameterless and a message constructor, carrying no extra data.
 */
using System;

namespace TorbeRo.Backup.MSSQL.Exceptions
{
  [ Serializable ]
  [ System.Reflection.Obfuscation ]
  public class MissedBackupException: Exception
  {
    public MissedBackupException()
    {
    }

    public MissedBackupException( string message )
      : base( message )
    {
    }
  }
}
