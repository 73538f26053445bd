/*
 * Exception wrapping a list of SqlError objects, kept in SqlErrors, whose message joins their
 * texts in list order.
 */
using System;
using System.Data.SqlClient;
using System.Text;
using TorbeRo.Backup.Engine;
using TorbeRo.Backup.Engine.Properties;
using System.Collections.Generic;

namespace TorbeRo.Backup.MSSQL.Exceptions
{
  [ Serializable ]
  [ System.Reflection.Obfuscation ]
  public class SqlErrorException: Exception
  {
    private static string BuildSqlErrorMessage(List<SqlError> errors)
    {
      StringBuilder sb = new StringBuilder();
      foreach (SqlError error in errors)
      {
        sb.Append(error.Message);
        // Each text is followed by a line break, so errors "A" and "B" give "A", newline, "B",
        // newline; an empty list gives an empty message.
        sb.AppendLine();
      }
      return sb.ToString();
    }

    public SqlErrorException(List<SqlError> errors)
      : base(BuildSqlErrorMessage(errors))
    {
      SqlErrors = errors;
    }

    public List<SqlError> SqlErrors { get; private set; }
  }
}
