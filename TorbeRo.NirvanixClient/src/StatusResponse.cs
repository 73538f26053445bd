/*
 * Reads a status element from an XML response and keeps the values read for three child elements:
 * a token, a status value checked by IsOk, and an error message. Parse reads the reader forward
 * until the closing element named by ResourceStrings.CW(), and fails when the input ends first.
 */
using System;
using System.Xml;
using TorbeRo.Base;
using TorbeRo.Base.Data;
using TorbeRo.Base.Exceptions;
using TorbeRo.NirvanixClient.Properties;

class StatusResponse
{
    private string legacyPermission;
    private string aclDaclName;
    private string accessPermissionDDaclPerm;

    private StatusResponse()
    {
    }

    public string Token
    {
        get { return aclDaclName; }
    }

    public bool IsOk
    {
        // Equals is called on the resource string, so a missing status element, left null, gives
        // false instead of an exception.
        get { return ResourceText.ResourceStrings.Dz().Equals(legacyPermission); }
    }

    public string ErrorMessage
    {
        get { return accessPermissionDDaclPerm; }
    }

    public static StatusResponse Parse(XmlReader reader)
    {
        StatusResponse result = new StatusResponse();
        // Elements are matched by name anywhere before the closing element. A repeated name
        // overwrites the earlier value, and unmatched elements are skipped.
        while (reader.Read())
        {
            if (reader.NodeType == XmlNodeType.Element)
            {
                if (reader.Name == ResourceText.ResourceStrings.dA())
                {
                    result.aclDaclName = XmlReaderHelper.A(reader);
                }
                else if (reader.Name == ResourceText.ResourceStrings.CV())
                {
                    result.legacyPermission = XmlReaderHelper.A(reader);
                }
                else if (reader.Name == ResourceText.ResourceStrings.Cv())
                {
                    result.accessPermissionDDaclPerm = XmlReaderHelper.A(reader);
                }
            }

            if (reader.NodeType == XmlNodeType.EndElement && reader.Name == ResourceText.ResourceStrings.CW())
            {
                return result;
            }
        }

        // Reaching the end of input without the closing element throws the exception built by
        // ClientLibException.A.
        throw ClientLibException.A(ResourceText.ResourceStrings.cM());
    }
}
