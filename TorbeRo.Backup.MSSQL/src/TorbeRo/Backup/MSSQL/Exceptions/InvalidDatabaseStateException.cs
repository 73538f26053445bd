/*
 * Exception carrying a DatabaseInfo: the message fills Resources.InvalidDatabaseState with
 * state.Name(), and State keeps the object; a null state throws NullReferenceException instead.
 */
using System;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.Utils;

namespace TorbeRo.Backup.MSSQL.Exceptions
{
  [ Serializable ]
  [ System.Reflection.Obfuscation ]
  public class InvalidDatabaseStateException: Exception
  {
    public InvalidDatabaseStateException( DatabaseInfo state ) :
      base( string.Format( Resources.InvalidDatabaseState, state.Name() ) ) 
    {
      State = state;
    }

    public DatabaseInfo State { get; private set; }
  }
}
