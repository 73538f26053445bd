/*
 * License details: user e-mail, key, creation date and an optional expiry, persisted by Save.
 */
using System;

public interface ILicenseInfo
{
    string UserEmail { get; set; }
    string ActivateKey { get; set; }
    DateTime? LicenseExpireDate { get; set; }
    DateTime LicenseCreateDate { get; set; }
    void Save();
}
