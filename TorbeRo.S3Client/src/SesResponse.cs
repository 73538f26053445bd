/*
 * Captures an HTTP reply for XML parsing. The constructor records the status code and description,
 * then reads the whole body into a string and disposes the stream. Because the body is held as
 * text, GetXmlReader can be called any number of times, even after the caller has disposed the web
 * response.
 */
using System.Net;
using App.Strings;

class SesResponse : IXmlResponse, INamed
    {
        ResponseStatus httpResponse;
        string resultStream;

        public SesResponse(HttpWebResponse webResponse)
            {
            this.httpResponse = ResponseStatus.FromResponse(webResponse);
            using (System.IO.Stream stream = webResponse.GetResponseStream())
                {
                using (System.IO.StreamReader sr = new System.IO.StreamReader(stream))
                    {
                    this.resultStream = sr.ReadToEnd();
                        }
                    }
            }

        public string Name {
            get {
                return StringTable.GetString1568();
                }
            }

        public ResponseStatus Parser {
            get {
                return this.httpResponse;
                }
            }

        public string GetRequestId() {
            return this.resultStream;
            }

        public System.Xml.XmlReader GetXmlReader() {
            System.Xml.XmlTextReader result = new System.Xml.XmlTextReader(new System.IO.StringReader(resultStream));
            // A null resolver stops the reader from fetching external DTDs or entities named in
            // the body.
            result.XmlResolver = null;
            return result;
            }
        }
