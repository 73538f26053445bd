using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

// Clients of the vendor's web services: the issue report, the product information of the update
// check and the licence release. Their addresses are hidden: each is a placeholder, so a call fails
// as it does while offline.
namespace TorbeRo.Drive.UI.WebServices
{
    /// <summary>
    /// What the update check learns of the newest version.
    /// </summary>
    [Serializable]
    public class PInfo
    {
        /// <summary>
        /// The property names are the XML element names of the reply, so renaming one breaks
        /// reading it.
        /// </summary>
        public string Version { get; set; }

        public string Descriptions { get; set; }

        public bool ForceCheckForUpdate { get; set; }
    }

    /// <summary>
    /// The binding namespace and each SoapDocumentMethod action must match the service's, or the
    /// server rejects the call.
    /// </summary>
    [WebServiceBinding(Name = "ReportIssueSoap", Namespace = "http://tempuri.org/")]
    public class ReportIssue : SoapHttpClientProtocol
    {
        public ReportIssue()
        {
            // Calls go to Url; assigning another value before a call redirects it.
            Url = "ReportIssue.Url";
        }

        [SoapDocumentMethod("http://tempuri.org/SubmitNotRegistered4")]
        public bool SubmitNotRegistered4(string productVersion, string assemblyVersion, string email, string fullName, string comment,
            bool includeDump, string logs, string hardwareSerial, string activateKey, out int errorCode)
        {
            // Arguments go in the service's parameter order. Invoke returns the return value
            // first, then the out parameters, so results[1] is errorCode.
            object[] results = Invoke("SubmitNotRegistered4", new object[] { productVersion, assemblyVersion, email, fullName, comment, includeDump, logs, hardwareSerial, activateKey });
            errorCode = (int)results[1];
            return (bool)results[0];
        }
    }

    [WebServiceBinding(Name = "ProductInformationSoap", Namespace = "http://tempuri.org/")]
    public class ProductInformation : SoapHttpClientProtocol
    {
        public ProductInformation()
        {
            Url = "ProductInformation.Url";
        }

        [SoapDocumentMethod("http://tempuri.org/GetProductInformation2")]
        public PInfo GetProductInformation2(string product, string edition, string version, string email, string userName, string trialKey, string licenseKey)
        {
            object[] results = Invoke("GetProductInformation2", new object[] { product, edition, version, email, userName, trialKey, licenseKey });
            // The reply's single return value, deserialized into PInfo by its element names.
            return (PInfo)results[0];
        }
    }

    [WebServiceBinding(Name = "LicensingSoap", Namespace = "http://tempuri.org/")]
    public class Licensing : SoapHttpClientProtocol
    {
        public Licensing()
        {
            Url = "Licensing.Url";
        }

        [SoapDocumentMethod("http://tempuri.org/ReleaseActivationKey")]
        public int ReleaseActivationKey(string email, string activateKey, string hardwareSerial)
        {
            // Same argument order rule; results[0] is the service's integer reply.
            object[] results = Invoke("ReleaseActivationKey", new object[] { email, activateKey, hardwareSerial });
            return (int)results[0];
        }
    }

    /// <summary>
    /// The results of the web services' asynchronous calls; each holds the reply's values as the
    /// service sent them.
    /// </summary>
    public class GetProductInformation2CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal GetProductInformation2CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }
    }

    public class GetProductInformationCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal GetProductInformationCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }
    }

    public class SubmitNotRegisteredCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal SubmitNotRegisteredCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }
    }

    public class SubmitNotRegistered2CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal SubmitNotRegistered2CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }
    }

    public class SubmitNotRegistered3CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal SubmitNotRegistered3CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }
    }

    public class SubmitNotRegistered4CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal SubmitNotRegistered4CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }
    }

    public class SubmitNotRegisteredAutoCompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal SubmitNotRegisteredAutoCompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }
    }

    public class SubmitNotRegisteredAuto2CompletedEventArgs : AsyncCompletedEventArgs
    {
        private readonly object[] results;

        internal SubmitNotRegisteredAuto2CompletedEventArgs(object[] results, Exception exception, bool cancelled, object userState)
            : base(exception, cancelled, userState)
        {
            this.results = results;
        }
    }
}
