/*
 * Holds the contact, address and shipping details of an import/export request as public fields.
 * The signature and enabled flags sit behind accessor methods. Reset clears the text fields and
 * amounts and disables the request. ToString builds a single comma-separated summary and adds the
 * shipping section only while the request is enabled. The signature accessors are virtual so a
 * subclass can override both.
 */
using System;
using App.Strings;
using TorbeRo.S3Client.ImportExport;

public class ImportExportRequest
{
    public string CustomerName;
    public string Street;
    public string City;
    public string State;
    public string PostalCode;
    public string Company;
    public string CountryCode;
    public string Phone;
    public string Mobile;
    public string Email;
    public string Fax;
    public string Carrier;
    public string Notes;
    public DeviceTypes DeviceType;
    public string TrackingNumber;
    public bool IsLoaded;
    public bool IsReturned;
    public decimal DeviceValue;
    public decimal ShippingCost;

    /// <summary>
    /// Read only through the virtual RequiresSignature, so an override can ignore this field
    /// entirely.
    /// </summary>
    private bool requiresSignature;
    private bool enabled;

    public virtual bool RequiresSignature()
    {
        return requiresSignature;
    }

    public virtual void SetRequiresSignature(bool value)
    {
        requiresSignature = value;
    }

    public bool IsEnabled()
    {
        return enabled;
    }

    public void SetEnabled(bool value)
    {
        enabled = value;
    }

    /// <summary>
    /// DeviceType, IsLoaded, IsReturned and the signature flag keep their values; only the text
    /// fields, the two amounts and the enabled flag change. Since enabled becomes false, a later
    /// ToString omits the shipping section.
    /// </summary>
    public void Reset()
    {
        CustomerName = string.Empty;
        Street = string.Empty;
        City = string.Empty;
        State = string.Empty;
        PostalCode = string.Empty;
        Company = string.Empty;
        CountryCode = string.Empty;
        Phone = string.Empty;
        Mobile = string.Empty;
        Email = string.Empty;
        Fax = string.Empty;
        Carrier = string.Empty;
        TrackingNumber = string.Empty;
        DeviceValue = 0;
        ShippingCost = 0;
        Notes = string.Empty;
        SetEnabled(false);
    }

    public override string ToString()
    {
        // Built by repeated string concatenation. The single table string in comma follows every
        // item as its separator.
        string sb = string.Empty;
        string comma = StringTable.GetString71();

        // Company, City, State and PostalCode are skipped when null or empty. The other contact
        // fields are always written, even when empty.
        if (!String.IsNullOrEmpty(Company))
        {
            sb +=
               StringTable.GetString608() + Company + comma;
        }
        sb +=
            StringTable.GetString609() + comma +
            StringTable.GetString610() + CustomerName + comma +
            StringTable.GetString611() + Street + comma;

        if (!String.IsNullOrEmpty(City))
        {
            sb +=
                    StringTable.GetString612() + City + comma;
        }

        if (!String.IsNullOrEmpty(State))
        {
            sb +=
                    StringTable.GetString613() + State + comma;
        }

        if (!String.IsNullOrEmpty(PostalCode))
        {
            sb +=
                    StringTable.GetString614() + PostalCode + comma;
        }

        sb +=
            StringTable.GetString615() + CountryCode + comma + StringTable.GetString616() + Email + comma +
            StringTable.GetString617() + Phone + comma + StringTable.GetString618() + Fax + comma +
            StringTable.GetString619() + Mobile + comma;

        // Carrier, device value, signature, tracking number, loaded and returned flags, notes,
        // device type and shipping cost appear only in this branch.
        if (IsEnabled())
        {
            sb +=
                StringTable.GetString620() + comma +
                StringTable.GetString621() + Carrier + comma +
                StringTable.GetString622() + ValueFormatter.FormatDecimal(DeviceValue) + comma +
                StringTable.GetString623() + ValueFormatter.FormatBool(RequiresSignature()) + comma;

            // When a signature is required, an extra table string follows the formatted flag.
            if (RequiresSignature())
            {
                sb += StringTable.GetString624() + comma;
            }

            // The last item here has no trailing separator, whereas the summary of a disabled
            // request ends with one after Mobile.
            sb +=
                StringTable.GetString625() + TrackingNumber + comma +
                StringTable.GetString626() + ValueFormatter.FormatBool(IsLoaded) + comma +
                StringTable.GetString627() + ValueFormatter.FormatBool(IsReturned) + comma +
                StringTable.GetString628() + Notes + comma +
                StringTable.GetString629() + DeviceType + comma +
                StringTable.GetString630() + ValueFormatter.FormatDecimal(ShippingCost);
        }

        return sb;
    }
}
