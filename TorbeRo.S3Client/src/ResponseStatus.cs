using System.Net;

/// <summary>
/// Copies the status code and description, so the values remain readable after the HttpWebResponse
/// is disposed.
/// </summary>
public class ResponseStatus
    {
        HttpStatusCode statusCode;
        string statusDescription;

        public HttpStatusCode StatusCode {
            get {
                return this.statusCode;
                }
            private set {
                this.statusCode = value;
                }
            }

        public string StatusDescription {
            get {
                return this.statusDescription;
                }
            private set {
                this.statusDescription = value;
                }
            }

        /// <summary>
        /// The private constructor means instances come only from FromResponse.
        /// </summary>
        private ResponseStatus() {
            }
        
        /// <summary>
        /// Simple parsing of an HttpWebResponse object to store status description and code.
        /// </summary>
        /// <param name="webResponse">The HttpWebResponse object received from an Http call to the Amazon service.</param>
        public static ResponseStatus FromResponse(HttpWebResponse webResponse) {
            ResponseStatus response = new ResponseStatus();
            response.StatusCode = webResponse.StatusCode;
            response.StatusDescription = webResponse.StatusDescription;
            return response;
            }

        /// <summary>
        /// Only 200 OK counts as success; any other code, including other 2xx codes, reports false.
        /// </summary>
        public bool IsSuccess
            {
            get
                {
                    return this.StatusCode == HttpStatusCode.OK;
                }
            }
    }
