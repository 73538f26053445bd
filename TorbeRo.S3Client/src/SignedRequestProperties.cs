/*
 * Carries the values for one request through IParameterized: a fixed Verb, settable Username,
 * Folders, Options and Endpoint, and the error statuses a caller handles itself. Nothing is
 * validated or defaulted, so unset values stay null.
 */
using System.Collections.Generic;
using App.Strings;
using TorbeRo.Base;

internal class SignedRequestProperties : IParameterized
{
  private string username;
  private List<string> folders;
  private AuthorizationParts options;
  private string endpoint;

  public SignedRequestProperties()
  {
  }

  public override string Verb
  {
    get
    {
      // Looked up in the string table on each read rather than stored.
      return StringTable.GetString915();
    }
  }

  public string Username
  {
    get
    {
      return this.username;
    }
    set
    {
        username = value;
    }
  }

  public List<string> Folders
  {
    get
    {
      return folders;
    }
    set
    {
        folders = value;
    }
  }

  public AuthorizationParts Options
  {
    get
    {
      return options;
    }
    set
    {
        options = value;
    }
  }

  public string Endpoint
  {
    get
    {
      return endpoint;
    }
    set
    {
      endpoint = value;
    }
  }

  private CaseInsensitiveDictionary allowedErrorStatuses;

  /// <summary>
  /// The error statuses the caller handles itself; null until set.
  /// </summary>
  public CaseInsensitiveDictionary AllowErrorStatuses()
  {
    return allowedErrorStatuses;
  }

  /// <summary>
  /// Stores the given dictionary reference as is; passing null clears it.
  /// </summary>
  public void SetAllowedErrorStatuses(CaseInsensitiveDictionary statuses)
  {
    allowedErrorStatuses = statuses;
  }
}
