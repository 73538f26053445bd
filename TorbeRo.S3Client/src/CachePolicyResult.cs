/*
 * Holds an enabled flag, a logging string and a count on top of the StorageObject fields, and
 * fills them from XML. ReadFrom creates an empty instance and passes each node to ReadXml until it
 * reaches an end element with a given name. It throws if the reader runs out before that element.
 * ReadXml handles three element names itself and passes every other node to the base class.
 * ToString wraps ToDisplayString, which writes the logging string with the reverse of the
 * replacement applied when it was read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using App.Strings;
using TorbeRo.Base.Exceptions;
using TorbeRo.S3Client.Properties;

public class CachePolicyResult : StorageObject {
  private bool m_isEnabled;
  private string m_loggingConfig;
  private long m_cnamesQuantity;

  protected CachePolicyResult() {
  }

  public CachePolicyResult(ElementBase callerReferenceType, IEnumerable<string> cNames, string comment)
    : base(callerReferenceType, cNames, comment) {
  }

  public CachePolicyResult(ListEntry client, RuleResult request)
    : base(client, request) {
  }

  public bool GetDistribution() {
    return this.m_isEnabled;
  }

  public void SetActive(bool value) {
    this.m_isEnabled = value;
  }

  public string GetSource() {
    return this.m_loggingConfig;
  }

  public void SetKey(string value) {
    this.m_loggingConfig = value;
  }

  public long GetS3Source() {
    return this.m_cnamesQuantity;
  }

  public void Ttl(long value) {
    this.m_cnamesQuantity = value;
  }

  /// <summary>
  /// The cast means a StorageObject of another type throws InvalidCastException before anything is
  /// copied; base fields are copied first, then the three local values.
  /// </summary>
  public override void CopyFrom(StorageObject rhs) {
    CachePolicyResult other = (CachePolicyResult)rhs;

    base.CopyFrom(other);
    this.SetActive(other.GetDistribution());
    this.SetKey(other.GetSource());
    this.Ttl(other.GetS3Source());
  }

  public static CachePolicyResult ReadFrom(XmlReader reader) {
    CachePolicyResult config = new CachePolicyResult();

    // Reading stops at the first matching end element; if the input ends before it, the loop exits
    // and the exception below is thrown.
    while (reader.Read()) {
      config.ReadXml(reader);
      if (reader.NodeType == XmlNodeType.EndElement && reader.Name == StringTable.ResourceString380()) {
        return config;
      }
    }

    throw ClientLibException.Create(Resources.strFailedParseDistributionConfig);
  }

  protected override void ReadXml(XmlReader reader) {
    string name = reader.Name;
    if (name == StringTable.ResourceString381()) {
      // The matching end element also reaches this branch under the same name, so only the start
      // element opens a subtree.
      if (reader.NodeType == XmlNodeType.Element) {
        var logReader = reader.ReadSubtree();
        try {
          ParseLoggingConfig(logReader);
        }
        finally {
          if (logReader != null) {
            logReader.Dispose();
          }
        }
      }
    }
    else if (name == StringTable.ResourceString382()) {
      this.SetKey(PathUnescape(ByteFormatter.ReadString(reader)));
    }
    else if (name == StringTable.GetString250()) {
      var valueReader = reader.ReadSubtree();
      try {
        // LongValueElement parses the subtree, and its value is stored through Ttl.
        var element = LongValueElement.Parse(valueReader);
        this.Ttl(element.GetValue());
      }
      finally {
        if (valueReader != null) {
          valueReader.Dispose();
        }
      }
    }
    else {
      base.ReadXml(reader);
    }
  }

  void ParseLoggingConfig(XmlReader reader) {
    while (reader.Read()) {
      if (reader.Name == StringTable.ResourceString383()) {
        var textContent = ByteFormatter.ReadString(reader);
        // The flag is only ever set to true here, so text that doesn't match leaves an earlier
        // value in place.
        if (textContent == StringTable.GetString2()) {
          this.SetActive(true);
        }
      }
    }
  }

  public override string ToString() {
    StringBuilder sb = new StringBuilder();

    sb.AppendFormat(StringTable.ResourceString384(), StringTable.ResourceString385());
    sb.Append(ToDisplayString());
    sb.Append(StringTable.ResourceString386());

    return sb.ToString();
  }

  protected override string ToDisplayString() {
    StringBuilder sb = new StringBuilder();

    sb.Append(base.ToDisplayString());
    if (this.GetDistribution()) {
      sb.AppendFormat(StringTable.ResourceString387());
    }
    if (this.GetSource() != null) {
      sb.AppendFormat(StringTable.ResourceString388(), PathEscape(this.GetSource()));
    }
    // The count is always written, even when it is zero, while the other two values appear only
    // when set.
    sb.AppendFormat(StringTable.ResourceString389(), this.GetS3Source());

    return sb.ToString();
  }

  /// <summary>
  /// A null path stays null; otherwise every occurrence is replaced, the opposite of PathUnescape.
  /// </summary>
  static string PathEscape(string path) {
    if (path == null) {
      return null;
    }
    return path.Replace(StringTable.GetString42(), StringTable.GetString59());
  }

  static string PathUnescape(string path) {
    if (path == null) {
      return null;
    }
    return path.Replace(StringTable.GetString59(), StringTable.GetString42());
  }
}
