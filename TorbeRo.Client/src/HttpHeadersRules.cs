/*
 * Upload rule that holds HTTP headers to apply and a mode for whether existing headers are kept or
 * reset; the header list is created on first read, so it is never null.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using TorbeRo.Base.HttpUtil;

[Serializable]
[XmlType("HttpHeadersRules")]
public class HttpHeadersRules : UploadRule
{
    List<HttpFileHeader> m_headers;
    /// <summary>
    /// ResetAllApplyNew is the default whenever the parameterless constructor runs, which is the
    /// one XML deserialization needs.
    /// </summary>
    KeepHeadersType m_keep = KeepHeadersType.ResetAllApplyNew;

    public HttpHeadersRules()
    {
    }

    public HttpHeadersRules(KeepHeadersType keep)
    {
        KeepHeaders = keep;
    }

    public List<HttpFileHeader> Headers
    {
        get
        {
            return m_headers ?? (m_headers = new List<HttpFileHeader>());
        }
        set
        {
            m_headers = value;
        }
    }

    public KeepHeadersType KeepHeaders
    {
        get { return m_keep; }
        set { m_keep = value; }
    }
}
