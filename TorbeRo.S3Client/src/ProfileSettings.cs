/*
 * Holds a profile as a JobManifest whose BucketName, AccountName, ReturnAddress, Comment and
 * ContactName are each hidden by a second, separately stored copy, so each of those names carries
 * two values: the inherited one reached through base and the one declared here. ParseManifest
 * clears all state, then fills both sets, other inherited fields and the Options request from
 * prefixed text lines. ToString writes them back out as lines built from StringTable fragments and
 * ends with the text of Options.
 */
using System;
using System.Collections.Generic;

using App.Strings;
using TorbeRo.S3Client.ImportExport;

public class ProfileSettings : JobManifest
{
    public ProfileSettings()
    {
        // Options must exist before ParseManifest or ToString runs, because both dereference it
        // without a null check.
        Options = new FixedImportExportRequest();
    }

    #region Properties

    /// <summary>
    /// The new modifier hides the inherited property instead of overriding it, so code holding a
    /// JobManifest reference still reads the base value; this class writes base. explicitly
    /// wherever it wants that one.
    /// </summary>
    public new string BucketName { get; set; }
    public new string AccountName { get; set; }

    public new string ReturnAddress { get; set; }
    public new string Comment { get; set; }
    public new string ContactName { get; set; }

    #endregion

    protected override void ResetDefaults()
    {
        // The copies declared here are invisible to base.ResetDefaults, so they are cleared after
        // it, and a reparse keeps none of their earlier values.
        base.ResetDefaults();
        BucketName = string.Empty;
        AccountName = string.Empty;
        ReturnAddress = string.Empty;
        Comment = string.Empty;
        ContactName = string.Empty;
    }

    public override string ToString()
    {
        var profile = string.Empty;

        // Every line ends with GetString71. This first line is always written; a null inherited
        // return address becomes an empty string before Trim.
        profile += StringTable.CachedText1199() + base.BucketName + StringTable.GetString17() + base.FormatVersion + StringTable.CachedText1201() + Endpoint + StringTable.CachedText1202() + (base.ReturnAddress ?? string.Empty).Trim() + StringTable.GetString71();

        if (!string.IsNullOrEmpty(base.ContactName))
            profile += StringTable.CachedText1205() + base.ContactName + StringTable.GetString71();

        // A null derived BucketName becomes an empty string, so this line is written even when
        // both values are unset.
        profile += StringTable.CachedText1255() + (BucketName ?? string.Empty).Trim() + StringTable.CachedText1256() + base.AccountName + StringTable.GetString71();

        if (!string.IsNullOrEmpty(base.Comment))
        {
            var comment = base.Comment.Trim();
            profile += StringTable.CachedText1257() + comment;
            // GetString4 is added only when the trimmed comment lacks it, so a comment already
            // ending that way is not doubled.
            if (!comment.EndsWith(StringTable.GetString4()))
                profile += StringTable.GetString4();
            profile += StringTable.GetString71();
        }

        // Each derived copy is written only when it holds non-whitespace text, and then trimmed;
        // an AccountName of "  " gives no line, while " x " gives a line holding x.
        if ((AccountName != null) && (!string.IsNullOrEmpty(AccountName.Trim())))
            profile += StringTable.CachedText1258() + AccountName.Trim() + StringTable.GetString71();

        if ((ReturnAddress != null) && (!string.IsNullOrEmpty(ReturnAddress.Trim())))
            profile += StringTable.CachedText1259() + ReturnAddress.Trim() + StringTable.GetString71();

        if ((Comment != null) && (!string.IsNullOrEmpty(Comment.Trim())))
            profile += StringTable.CachedText1260() + Comment.Trim() + StringTable.GetString71();

        if ((ContactDetails != null) && (!string.IsNullOrEmpty(ContactDetails.Trim())))
            profile += StringTable.CachedText1206() + ContactDetails.Trim() + StringTable.GetString71();

        // Unlike the optional lines above, these two are always written; concatenating a null
        // string adds nothing, so a null value leaves the prefix with an empty value.
        profile += StringTable.CachedText1207() + ShippingAddress + StringTable.GetString71();
        profile += StringTable.CachedText1208() + ExtraInfo + StringTable.GetString71();

        if ((ContactName != null) && (!string.IsNullOrEmpty(ContactName.Trim())))
            profile += StringTable.CachedText1261() + ContactName.Trim() + StringTable.GetString71();

        profile += Options.ToString();
        return profile;
    }

    public override bool ParseManifest(List<string> fileLines)
    {
        // Starting from defaults keeps fields missing from fileLines from holding values left over
        // from an earlier parse.
        ResetDefaults();
        var is_profile = false;
        // isBucket lets only the first CachedText1262 line set Description; later ones are
        // ignored.
        bool isBucket = true;

        foreach (var scmd in fileLines)
        {
            var cmd = scmd.Trim();
            var val = ValueFormatter.GetValuePart(cmd);
            // A line with no value part is skipped even when its prefix is recognized.
            if (val == null) continue;

            // This test stands apart from the else-if chain below, so a matching line is still
            // checked against every prefix there.
            if (cmd.StartsWith(StringTable.CachedText1262()))
            {
                if (isBucket)
                {
                    is_profile = true;
                    Description = val;
                    isBucket = false;
                }
            }
            // Prefixes are tested in order with StartsWith and only the first match in the chain
            // is applied, so when one prefix begins another, the longer one must come first. This
            // branch also marks the input as a profile and sets the endpoint field directly.
            if (cmd.StartsWith(StringTable.CachedText1219()))
            {
                is_profile = true;
                endpoint = val;
            }
            else if (cmd.StartsWith(StringTable.CachedText1220()))
                base.ReturnAddress = val;
            else if (cmd.StartsWith(StringTable.CachedText1223()))
                Product2 = val;
            else if (cmd.StartsWith(StringTable.CachedText1222()))
                ContactDetails = val;
            else if (cmd.StartsWith(StringTable.CachedText1224()))
                ShippingAddress = val;
            else if (cmd.StartsWith(StringTable.CachedText1225()))
                ExtraInfo = val;
            else if (cmd.StartsWith(StringTable.CachedText1263()))
                BucketName = val;
            else if (cmd.StartsWith(StringTable.CachedText1264()))
                Comment = val;
            else if (cmd.StartsWith(StringTable.CachedText1226()))
                base.Comment = val;
            else if (cmd.StartsWith(StringTable.CachedText1265()))
                AccountName = val;
            else if (cmd.StartsWith(StringTable.CachedText1266()))
                ReturnAddress = val;
            else if (cmd.StartsWith(StringTable.CachedText1267()))
                ContactName = val;
            else if (cmd.StartsWith(StringTable.CachedText1229()))
                Options.CustomerName = val;
            else if (cmd.StartsWith(StringTable.CachedText1230()))
                Options.Street = val;
            else if (cmd.StartsWith(StringTable.CachedText1231()))
                Options.City = val;
            else if (cmd.StartsWith(StringTable.CachedText1232()))
                Options.State = val;
            else if (cmd.StartsWith(StringTable.CachedText1233()))
                Options.PostalCode = val;
            else if (cmd.StartsWith(StringTable.CachedText1235()))
                Options.CountryCode = val;
            else if (cmd.StartsWith(StringTable.CachedText1236()))
                Options.Email = val;
            else if (cmd.StartsWith(StringTable.CachedText1237()))
                Options.Phone = val;
            else if (cmd.StartsWith(StringTable.CachedText1238()))
                Options.Fax = val;
            else if (cmd.StartsWith(StringTable.CachedText1239()))
                Options.Mobile = val;
            else if (cmd.StartsWith(StringTable.CachedText1234()))
                Options.Company = val;
            else if (cmd.StartsWith(StringTable.CachedText1240()))
                Options.SetEnabled(true);
            else if (cmd.StartsWith(StringTable.CachedText1241()))
                Options.Carrier = val;
            else if (cmd.StartsWith(StringTable.CachedText1242()))
                Options.Notes = val;
            else if (cmd.StartsWith(StringTable.CachedText1243()))
                Options.DeviceType = (DeviceTypes)(Enum.Parse(typeof(DeviceTypes), val));
            else if (cmd.StartsWith(StringTable.CachedText1245()))
                Options.DeviceValue = ValueFormatter.ParseDecimal(val);
            else if (cmd.StartsWith(StringTable.CachedText1246()))
                Options.ShippingCost = ValueFormatter.ParseDecimal(val);
            else if (cmd.StartsWith(StringTable.CachedText1247()))
                Options.IsLoaded = ValueFormatter.ParseBool(val);
            else if (cmd.StartsWith(StringTable.CachedText1248()))
                Options.IsReturned = ValueFormatter.ParseBool(val);
            else if (cmd.StartsWith(StringTable.CachedText1249()))
                Options.TrackingNumber = val;
        }
        // True only if a CachedText1262 or CachedText1219 line with a value was seen; all other
        // fields are still filled when it returns false.
        return is_profile;

    }

}
