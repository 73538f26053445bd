/*
 * Wraps one HttpWebRequest for a single call. The constructor stores the operation code and
 * parameters, Endpoint turns them into the body text, and GetResponse writes that body, sends the
 * request and wraps the reply in an SesResponse. Headers and signing have to be set on Request
 * before GetResponse, because writing the body opens the request stream.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Net;
using App.Strings;

class SesWebRequest : IRequestContext
{
    HttpWebRequest webRequest;
    ProcessingState requestType;
    Dictionary<string, string> parameters;
    public SesWebRequest(Uri uri, ProcessingState requestType, Dictionary<string, string> parameters) {
        this.webRequest = (HttpWebRequest) WebRequest.Create(uri);
        this.webRequest.Method = StringTable.GetString1283();
        this.Status = requestType;
        this.parameters = parameters;

    }

    public HttpWebRequest Request { 
        get {
            return this.webRequest;
            } 
        }

    public ProcessingState Status {
        get {
            return this.requestType; 
        } 
        private set {
            this.requestType = value;
            } 
        }

    public void ApplyHeaders(Dictionary<string, string> parameters) {
        this.parameters = parameters;
        }

    public IXmlResponse GetResponse() {
        IXmlResponse result = null;
        // After GetRequestStream the headers are fixed; HttpWebRequest rejects header changes made
        // after this point.
        using (System.IO.Stream writer = this.webRequest.GetRequestStream()) {
            using (System.IO.StreamWriter sw = new System.IO.StreamWriter(writer)) {
                sw.Write(Endpoint);
                writer.Flush();
                }
            }
        try {
            using (HttpWebResponse realResponse = (HttpWebResponse)this.webRequest.GetResponse()) {
                result = new SesResponse(realResponse);

                }
            }
        catch (WebException exc) {
            // Error statuses arrive as WebException. When the server did reply, that reply is
            // wrapped like a success so the caller can read its status and body; with no reply,
            // the exception is rethrown.
            if (exc.Response == null) {
                throw;
                }
            result = new SesResponse((HttpWebResponse)exc.Response);
            }
        return result;
        }

    /// <summary>
    /// Formats Status with the first template, then appends one entry per parameter with the second
    /// template. Only values go through UrlEncode; keys are written as given, and a null dictionary
    /// yields only the operation part.
    /// </summary>
    public string Endpoint {
        get {
            StringBuilder buff = new StringBuilder() ;

            buff.AppendFormat(StringTable.GetString1566(), Status);
                
            if(null != parameters) {
                foreach (KeyValuePair<string, string> param in parameters) {
                    buff.AppendFormat(StringTable.GetString1567(), param.Key, ByteFormatter.UrlEncode(param.Value));
                    }
                }
            return buff.ToString();
            }
        }
    }
