/*
 * Builds XML descriptions of a license, a trial expiry or this machine, and then either checks an
 * RSA signature over that XML or DES-encrypts it to Base64. Derived classes supply product
 * details, stored activation state and persistence through the abstract members. Activate,
 * ValidateLicense and TryActivateWithLimit combine those values with a product key that is read
 * from the local-machine registry and cached in a static field. A signature matches only the exact
 * text that was signed, so the attribute order and date formatting in the Build methods decide
 * whether verification passes. TryActivateWithLimit turns a status code into a user message and
 * saves through SaveActivation only after the signature holds.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using TorbeRo.Base.Properties;
using Microsoft.Win32;
using System.IO;
using System.Management;
using System.Collections.Specialized;
using System.Globalization;
using Messages = Strings.Messages;

public abstract class ActivatorBase : LicenseBase
{
    public abstract bool IsActivated();

    public abstract ActivationFailure GetFailureReason();

    public abstract DateTime GetExpiryDate();

    public abstract bool TryActivate(string licensee, string activationCode, out string licensee2);

    public abstract DateTime GetLastCheckDate();

    public abstract string GetProductCode();

    public abstract string GetProductVersion();

    public abstract string GetProductName();

    public abstract string GetProductEdition();

    public abstract string GetSupportEmail();

    public abstract string GetEmail();

    public abstract DateTime GetActivationDate();

    public abstract string GetUserName();

    public abstract bool TryVerify(string email, string activationCode, out string errorMessage);

    protected abstract void SaveActivation(string regName, string regCode, DateTime? expirationDate, string verificationKey, DateTime? maintenanceExpires);

    /// <summary>
    /// Runs its checks in a fixed order and returns the first failure. A missing email gives
    /// NotActivated, a missing registry key gives MissingKey, a failed signature gives
    /// InvalidSignature and a past expiry gives Expired. Activated is returned only when all four
    /// checks pass.
    /// </summary>
    public ActivationResult Activate()
    {
        if (string.IsNullOrEmpty(GetEmail()))
        {
            Logger2.Info((object)Messages.EmailNotSet());
            return ActivationResult.NotActivated;
        }
        if (string.IsNullOrEmpty(LoadRegistryValue(GetProductCode())))
        {
            Logger2.Error(Messages.ProductKeyNotFound());
            return ActivationResult.MissingKey;
        }
        Logger2.Info((object)Messages.VerifyingSignature());
        // The signed text is the trial-style XML built from product name, registry key and
        // activation date in invariant format. The value from GetEmail is decoded as the Base64
        // signature, so input that is not Base64 makes VerifySignature log a warning and return
        // false.
        if (!VerifySignature(BuildDateAttributeXml(GetProductName(), LoadRegistryValue(GetProductCode()), GetActivationDate(), true), GetEmail()))
        {
            Logger2.Error(Messages.SignatureNotValid());
            return ActivationResult.InvalidSignature;
        }
        Logger2.Info(Messages.ActivationDateFormat(), GetActivationDate());
        // DateTime comparison ignores Kind, so an expiry returned in local time moves the cutoff
        // by the machine's UTC offset.
        if (GetExpiryDate() < DateTime.UtcNow)
        {
            Logger2.Error(Messages.ActivationExpired());
            return ActivationResult.Expired;
        }
        return ActivationResult.Activated;
    }

    /// <summary>
    /// Virtual hook that returns a new, empty collection on each call unless a derived class
    /// overrides it.
    /// </summary>
    public virtual NameValueCollection GetRequestParameters()
    {    
        return new NameValueCollection();
    }

    /// <summary>
    /// Fills the URL template with the four values, scrambles and encodes the result with
    /// CollectionHelper, and passes the formatted command to Process.Start. Any exception, such as
    /// a bad template or no handler for the URL, is logged as a warning and swallowed, so callers
    /// get no signal that nothing was opened.
    /// </summary>
    protected void SendActivationMail(string regName, string regCode, string expirationDateEnc, string encVerificationKey)
    {
        string url = Messages.DefaultActivationUrl();
        try
        {
            url = Messages.ActivationUrlFormat();
            url = string.Format(url, regName, regCode, expirationDateEnc, encVerificationKey);
            url = CollectionHelper.Encode(CollectionHelper.Scramble(url, Messages.ActivationUrlKey()));
            Process.Start(string.Format(Messages.OpenUrlFormat(), url));
        }

        catch (Exception ex)
        {
            Logger2.Warn(Messages.ErrorOpeningUrl(), (object)ex);
        }
    }

    /// <summary>
    /// Returns the DES-encrypted Base64 form of the undated activation XML, built from the given
    /// email and code plus this product's name, edition and cached registry key.
    /// </summary>
    public string BuildMailLink(string email, string code)
    {
        return BuildSimpleActivationXml(GetProductName(), GetProductEdition(), email, code, LoadRegistryValue(GetProductCode()));
    }

    /// <summary>
    /// Encrypted trial-expiry XML for this product, with the date written in invariant-culture
    /// format.
    /// </summary>
    public string BuildDateXml(DateTime expirationDate)
    {
        return BuildExpiryXml(GetProductName(), LoadRegistryValue(GetProductCode()), expirationDate);    
    }

    /// <summary>
    /// The support email is passed as the value that fills the placeholders of the resource
    /// messages.
    /// </summary>
    public string GetFailureMessage(ActivationFailure activationError)
    {
        return GetActivationMessage(activationError, GetSupportEmail());
    }

    /// <summary>
    /// Gathers the host's IPv4 addresses, processor identifiers from WMI, the physical addresses of
    /// interfaces that are up and the machine name, joining each group with the list separator. All
    /// of these are written, along with three further values, as attributes on one XML element.
    /// Each of the three gathering steps catches and logs its own exceptions, so a failure leaves
    /// that attribute empty instead of aborting. The last three values are read outside any try
    /// block and can throw.
    /// </summary>
    protected static string GetMachineFingerprint()
    {
        var ips = new List<string>();
        try
        {

            var ipAddresses = Dns.GetHostEntry(Dns.GetHostName()).AddressList;
            foreach (IPAddress dd in ipAddresses)
            {
                // Only IPv4 entries are kept; IPv6 addresses of the same host are dropped.
                if (dd.AddressFamily == AddressFamily.InterNetwork)
                    ips.Add(dd.ToString());
            }
        }   
        catch (Exception ex)
        {
            Logger2.Warn((object)Messages.ErrorGettingIps(), ex);
        }
        var allIps = String.Join(Messages.ListSeparator(), ips.ToArray());

        string exceptionText;

        var cpus = new List<string>();
        try
        {
            ManagementObjectSearcher myProcessorObject = new ManagementObjectSearcher(Messages.ProcessorQuery());

            foreach (ManagementObject obj in myProcessorObject.Get())
            {
                exceptionText = null;
                if (obj[Messages.ProcessorIdProperty()] != null)
                    exceptionText = obj[Messages.ProcessorIdProperty()].ToString().Trim();

                // Identifiers are kept only if the trimmed value is longer than two characters, so
                // a value such as "00" is discarded along with null and empty ones.
                if (!string.IsNullOrEmpty(exceptionText) && exceptionText.Length > 2)
                    cpus.Add(exceptionText);
            }
        }
        catch(Exception ex)
        {
            Logger2.Warn((object)Messages.ErrorReadingDeviceIdentifiers(), ex);
        }
        var allCpus = String.Join(Messages.ListSeparator(), cpus.ToArray());

        var physicalAddresses = new List<string>();
        try
        {
            var nics = NetworkInterface.GetAllNetworkInterfaces();
            foreach (NetworkInterface nic in nics)
            {
                // Interfaces that are not Up are skipped, so the NIC list changes when an adapter
                // goes down.
                if (nic.OperationalStatus == OperationalStatus.Up)
                    physicalAddresses.Add(nic.GetPhysicalAddress().ToString());
            }
        }
        catch(Exception ex)
        {
            Logger2.Warn((object)Messages.ErrorGettingMacAddresses(), ex);
        }
        var allPhysicalAddresses = String.Join(Messages.ListSeparator(), physicalAddresses.ToArray());

        var machineName = Environment.MachineName;

        var doc = new XmlDocument();
        var rootNode = doc.CreateNode(XmlNodeType.Element, Messages.DeviceIdNode(), Messages.DeviceIdNode());
        var attr = doc.CreateAttribute(Messages.HostAttribute());
        attr.Value = machineName;
        rootNode.Attributes.Append(attr);
        var attr1 = doc.CreateAttribute(Messages.IpsAttribute());
        attr1.Value = allIps;
        rootNode.Attributes.Append(attr1);
        var attr2 = doc.CreateAttribute(Messages.CpusAttribute());
        attr2.Value = allCpus;
        rootNode.Attributes.Append(attr2);
        var attr3 = doc.CreateAttribute(Messages.NicsAttribute());
        attr3.Value = allPhysicalAddresses;
        rootNode.Attributes.Append(attr3);
        var attr4 = doc.CreateAttribute(Messages.WindowsMajorAttribute());
        // The values from AppLogger are written with invariant culture; the SQL Server value below
        // uses its own ToString.
        attr4.Value = ((int)AppLogger.GetInstalledComponents()).ToString(CultureInfo.InvariantCulture);
        rootNode.Attributes.Append(attr4);
        var attr5 = doc.CreateAttribute(Messages.WindowsBitsAttribute());
        attr5.Value = AppLogger.GetNetworkAdapterCount().ToString(CultureInfo.InvariantCulture);
        rootNode.Attributes.Append(attr5);
        var attr6 = doc.CreateAttribute(Messages.SqlVersionAttribute());
        attr6.Value = MachineInfo.GetSqlServerVersion().ToString();
        rootNode.Attributes.Append(attr6);
        doc.AppendChild(rootNode);
        // InnerXml holds just the one element and its attributes, with no XML declaration.
        return doc.InnerXml;
    }

    /// <summary>
    /// Encrypted form of the machine fingerprint, produced by Encrypt.
    /// </summary>
    public static string GetEncryptedFingerprint()
    {
        return Encrypt(GetMachineFingerprint());
    }

    /// <summary>
    /// DES-encrypts the text with a fixed key and IV, using the provider's default CBC mode and
    /// PKCS7 padding, and returns the ciphertext as Base64. StreamWriter writes UTF-8 without a
    /// byte-order mark, and WriteLine appends Environment.NewLine, so the plaintext always ends
    /// with a line break.
    /// </summary>
    public static string Encrypt(string xmlSrc)
    {
        DESCryptoServiceProvider des = new DESCryptoServiceProvider();
        des.Key = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08 };
        des.IV = new byte[] { 0x17, 0xA8, 0x8F, 0xA1, 0x22, 0x82, 0xF8, 0xC8 };
        MemoryStream mStream = new MemoryStream();
        CryptoStream encStream = new CryptoStream(mStream, des.CreateEncryptor(), CryptoStreamMode.Write);
        StreamWriter sw = new StreamWriter(encStream);
        sw.WriteLine(xmlSrc);
        // Closing the writer flushes it and closes the CryptoStream, which writes the final padded
        // block. ToArray still works after the MemoryStream is closed.
        sw.Close();
        encStream.Close();
        byte[] buff = mStream.ToArray();
        mStream.Close();
        return Convert.ToBase64String(buff);
    }

    /// <summary>
    /// Loads the RSA public key from its XML string, hashes the UTF-16LE bytes of the text with
    /// SHA-1 and compares the result with the Base64 signature. Any exception, such as a non-Base64
    /// signature or a malformed key, is logged and returned as false, so callers cannot tell a bad
    /// signature from an error.
    /// </summary>
    public static bool VerifySignature(string xmlDecoded, string signatureEncoded)
    {
        try
        {
            var bytes = Convert.FromBase64String(signatureEncoded);
            var publicKey = Messages.PublicRsaKey();

            using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
            {
                
                using (var sha1 = new SHA1CryptoServiceProvider())
                {
                    rsa.FromXmlString(publicKey);
                    // The signer must have hashed this exact string as UTF-16; a different
                    // attribute order, a whitespace change or another date format makes the check
                    // fail.
                    return rsa.VerifyData(Encoding.Unicode.GetBytes(xmlDecoded), sha1, bytes);
                }
            }
        }
        catch (Exception ex)
        {
            Logger2.Warn((object)Messages.SignatureVerificationError(), ex);
            return false;
        }
    }

    /// <summary>
    /// Builds one element with attributes in this order: email, product, edition, optional
    /// registration name, key, optional expiry and optional maintenance expiry. An empty regName or
    /// a null date leaves that attribute out entirely rather than writing it empty.
    /// </summary>
    public static string BuildActivationXml(string productName, string edition, string email, string regName, string key, DateTime? expirationDate = null, DateTime? maintenanceExpires = null)
    {
        var doc = new XmlDocument();
        var rootNode = doc.CreateNode(XmlNodeType.Element, Messages.SignatureNode(), Messages.SignatureNode());

        var attr = doc.CreateAttribute(Messages.EmailAttribute());
        attr.Value = email;
        rootNode.Attributes.Append(attr);

        var attr1 = doc.CreateAttribute(Messages.ProductAttribute());
        attr1.Value = productName;
        rootNode.Attributes.Append(attr1);

        var attr2 = doc.CreateAttribute(Messages.EditionAttribute());
        attr2.Value = edition;
        rootNode.Attributes.Append(attr2);

        if (!string.IsNullOrEmpty(regName))
        {
            var attr3 = doc.CreateAttribute(Messages.RegNameAttribute());
            attr3.Value = regName;
            rootNode.Attributes.Append(attr3);
        }

        var attr4 = doc.CreateAttribute(Messages.KeyAttribute());
        attr4.Value = key;
        rootNode.Attributes.Append(attr4);

        if (expirationDate.HasValue)
        {
            var attr5 = doc.CreateAttribute(Messages.ExpirationDateAttribute());
            // The round-trip format string keeps the date text independent of the current culture.
            attr5.Value = expirationDate.Value.ToString(Messages.RoundTripDateFormat());
            rootNode.Attributes.Append(attr5);
        }

        if (maintenanceExpires.HasValue)
        {
            var attr6 = doc.CreateAttribute(Messages.MaintenanceExpirationAttribute());
            attr6.Value = maintenanceExpires.Value.ToString(Messages.RoundTripDateFormat());
            rootNode.Attributes.Append(attr6);
        }

        doc.AppendChild(rootNode);
        return doc.InnerXml;
    }

    public static string BuildSimpleActivationXml(string productName, string edition, string email, string regName, string key)
    {
        return Encrypt(BuildActivationXml(productName, edition, email, regName, key, null, null));
    }

    /// <summary>
    /// Builds the trial element with expiry, product and key attributes in that order. With useISO
    /// true, the invariant culture writes month/day/year followed by a 24-hour time; with false,
    /// the current culture decides, so the text and any signature over it change between machines.
    /// </summary>
    public static string BuildDateAttributeXml(string productName, string key, DateTime expirationDate, bool useISO = true)
    {
        var doc = new XmlDocument();
        var rootNode = doc.CreateNode(XmlNodeType.Element, Messages.TrialNode(), Messages.TrialNode());

        // Logs and throws a plain Exception if the element has no attribute collection.
        if(rootNode.Attributes == null)
        {

            string mesg = Messages.RootAttributesNull();

            Logger2.Error(mesg);

            throw new Exception(mesg);

        }                

        var attr = doc.CreateAttribute(Messages.TrialExpirationAttribute());
        if(useISO)
        {
            Logger2.Info((object)Messages.UsingInvariantDateFormat());

            attr.Value = expirationDate.ToString(CultureInfo.InvariantCulture);
        }
        else{

            Logger2.Info((object)Messages.UsingLocalDateFormat());

            attr.Value = expirationDate.ToString(); 
        }

        rootNode.Attributes.Append(attr);

        var attr1 = doc.CreateAttribute(Messages.ProductAttribute());
        attr1.Value = productName;
        rootNode.Attributes.Append(attr1);

        var attr3 = doc.CreateAttribute(Messages.KeyAttribute());
        attr3.Value = key;
        rootNode.Attributes.Append(attr3);

        doc.AppendChild(rootNode);
        return doc.InnerXml;
    }

    /// <summary>
    /// Encrypted trial XML with the expiry in invariant-culture format.
    /// </summary>
    public static string BuildExpiryXml(string productName, string key, DateTime expirationDate)
    {
        return Encrypt(BuildDateAttributeXml(productName, key, expirationDate, true));
    }

    /// <summary>
    /// Builds the auto-activation request element. The first string argument goes into the
    /// attribute named by RegCodeAttribute and the second into EmailAttribute, and the options
    /// attribute is always present with an empty value.
    /// </summary>
    public static string BuildEmailXml(string productName, string regName, string regCode)
    {
        var doc = new XmlDocument();
        var rootNode = doc.CreateNode(XmlNodeType.Element, Messages.AutoActivationRequestNode(), Messages.AutoActivationRequestNode());

        var attr = doc.CreateAttribute(Messages.RegCodeAttribute());
        attr.Value = regName;
        rootNode.Attributes.Append(attr);

        var attr1 = doc.CreateAttribute(Messages.EmailAttribute());
        attr1.Value = regCode;
        rootNode.Attributes.Append(attr1);

        var attr2 = doc.CreateAttribute(Messages.ProductAttribute());
        attr2.Value = productName;
        rootNode.Attributes.Append(attr2);

        var attr3 = doc.CreateAttribute(Messages.OptionsAttribute());
        attr3.Value = String.Empty;
        rootNode.Attributes.Append(attr3);

        doc.AppendChild(rootNode);
        return doc.InnerXml;
    }

    /// <summary>
    /// Encrypted form of the request XML from BuildEmailXml.
    /// </summary>
    public static string BuildLicenseXml(string productName, string regName, string regCode)
    {
        return Encrypt(BuildEmailXml(productName, regName, regCode));
    }

    /// <summary>
    /// Static cache shared by all instances and all product codes: after the first non-empty read,
    /// later calls return that value whatever hkey they pass.
    /// </summary>
    private static string cachedRegistryValue = String.Empty;
    public static string LoadRegistryValue(string hkey)
    {
        // An empty cache counts as not loaded, so a missing key, a missing value or an empty value
        // is read again on every call.
        if (String.IsNullOrEmpty(cachedRegistryValue))
        {
            try
            {
                var subkey = Registry.LocalMachine.OpenSubKey(string.Format(Messages.RegistryKeyFormat(), hkey), false);
                if (subkey == null)
                {
                    Logger2.Error(Messages.RegistryKeyNotFound());
                    return String.Empty;
                }

                if (subkey.GetValue(Messages.RegistryValueName()) == null)
                {
                    Logger2.Error(Messages.RegistryValueNotFound());
                    return String.Empty;
                }

                // An empty stored value is logged and cached as empty, which makes the next call
                // read the registry again.
                cachedRegistryValue = subkey.GetValue(Messages.RegistryValueName()).ToString();
                if (String.IsNullOrEmpty(cachedRegistryValue))
                    Logger2.Error(Messages.RegistryValueEmpty());

                subkey.Close();
            }
            catch (Exception ex)
            {
                Logger2.Warn((object)Messages.ErrorReadingRegistry(), ex);
            }
        }

        return cachedRegistryValue;
    }

    /// <summary>
    /// Checks flags in a fixed priority, so a status with several bits set gets only the first
    /// matching message; for example, InvalidEmail together with LicenseExpired returns the
    /// invalid-email text. A status with none of the tested flags falls through to the generic
    /// message with the enum value formatted in.
    /// </summary>
    protected static string GetActivationMessage(ActivationFailure activationError, string productName)
    {
        Logger2.Warn(Messages.ActivationErrorFormat(), (object)(int)activationError);

        if (activationError.HasFlag(ActivationFailure.InvalidEmail))
            return Resources.strActivationFailed_InvalidEmail;


        if (activationError.HasFlag(ActivationFailure.ActivationFailed))
            return string.Format(Resources.strActivationFailed, productName);
            
        
        if (activationError.HasFlag(ActivationFailure.ResetLimitExceeded))
            return string.Format(Resources.strActivationFailedResetLimit, productName);
        
        
        if(activationError.HasFlag(ActivationFailure.InvalidCode) || activationError.HasFlag(ActivationFailure.InvalidProduct) || activationError.HasFlag(ActivationFailure.InvalidVersion))
            return string.Format(Resources.strActivationFailed2, productName);

        if (activationError.HasFlag(ActivationFailure.ActivationLimitReached))
            return string.Format(Resources.strActivationFailed3, productName);

        if (activationError.HasFlag(ActivationFailure.LicenseExpired))
            return string.Format(Resources.strActivationLicenseExpired);

        return string.Format(Resources.strErrorInLicenseActivation, activationError);
    }

    /// <summary>
    /// Checks the signature first and calls SaveActivation only when it holds, so nothing is
    /// written on failure.
    /// </summary>
    public bool ActivateWithDates(string email, string regName, string regCode, DateTime? expirationDate, DateTime? maintenanceExpires)
    {
        if(ValidateLicense(email, regName, regCode, expirationDate, maintenanceExpires))
        { 
            SaveActivation(email, regName, expirationDate, regCode, maintenanceExpires);
            return true;
        }
        return false;
    }

    /// <summary>
    /// doesn't set expiration date and maintenance expires.
    /// </summary>
    protected bool ValidateLicense(string email, string regName, string regCode, DateTime? expirationDate = null, DateTime? maintenanceExpires = null)
    {
        // An expiry earlier than now is rejected without a signature check; a null expiry skips
        // the date test.
        if (expirationDate != null && expirationDate < DateTime.UtcNow)
            return false;

        // The dates are part of the signed text when given, so the same nullable dates that were
        // signed must be passed here.
        var xml = BuildActivationXml(GetProductName(), GetProductEdition(), email, regName, LoadRegistryValue(GetProductCode()), expirationDate, maintenanceExpires);
        return VerifySignature(xml, regCode);
    }

    /// <summary>
    /// Same as TryActivateWithLimit, with no maintenance expiry.
    /// </summary>
    protected bool TryActivateInternal(string regName, string regCode, int status, string key, string email, DateTime expirationDate, int activationCount, int maxActivations, DateTime? expiration, out string feedback)
    {
        return TryActivateWithLimit(regName, regCode, status, key, email, expirationDate, activationCount, maxActivations, expiration, null,
            out feedback);
    }

    protected bool TryActivateWithLimit(string regName, string regCode, int status, string key, string email, DateTime expirationDate,
        int activationCount, int maxActivations, DateTime? expiration, DateTime? maintenanceExpire, out string error)
    {
        // Bit 128 is masked off, so a status of exactly 128 counts as success and gets the debug
        // log, while any other set bit counts as failure. For example, 129 gives errorCode 1 and
        // takes the message path.
        int errorCode = status & ~128;

        if (errorCode > 0)
        {

            // The full status, bit 128 included, is cast for message selection; the method then
            // falls through to return false.
            error = GetActivationMessage((ActivationFailure)status, GetSupportEmail());
        }
        else

        {
            if (status == 128)
                Logger2.Debug(Messages.ExpirationDateCalculatedFormat(), email, expirationDate);
            else
                Logger2.Info(Messages.ActivationDetailsFormat(), email, expirationDate, activationCount, maxActivations);

            string s = key;

            // The trimmed regName, the trimmed regCode and the key are passed by position as
            // ValidateLicense's email, regName and regCode. SaveActivation below receives the
            // untrimmed values.
            if (ValidateLicense(regName.Trim(), regCode.Trim(), s, expiration, maintenanceExpire))
            {
                error = Resources.strYouSuccessfullyActivatedProduct;

                // Reached only after a successful signature check; the key goes to SaveActivation
                // as its verification key.
                SaveActivation(regName, regCode, expiration, s, maintenanceExpire);

                return true;
            }
            else
            {
                // This failure message is formatted with the support email.
                error = string.Format(Resources.strActivationFailed, GetSupportEmail());
                return false;
            }
        }
     
        return false;
    }

    protected ActivatorBase()
    {
    }
}
