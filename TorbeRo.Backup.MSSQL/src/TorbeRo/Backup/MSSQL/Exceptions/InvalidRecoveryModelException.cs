/*
 * Exception carrying a RecoveryModelInfo: the message fills Resources.InvalidRecoveryModel with
 * model.Description(), and Model keeps the object; a null model throws NullReferenceException
 * instead.
 */
using System;
using TorbeRo.Backup.Engine.Properties;
using TorbeRo.Backup.Engine.Utils;

namespace TorbeRo.Backup.MSSQL.Exceptions
{
  [ Serializable ]
  [ System.Reflection.Obfuscation ]
  public class InvalidRecoveryModelException: Exception
  {
    public InvalidRecoveryModelException( RecoveryModelInfo model ) :
      base(string.Format(Resources.InvalidRecoveryModel, model.Description()))
    {
      Model = model;
    }

    public RecoveryModelInfo Model { get; private set; }
  }
}
