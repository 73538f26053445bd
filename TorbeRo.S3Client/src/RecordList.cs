/*
 * A list of ListEntry values with two linear searches that stop at the first hit and return false
 * on an empty list.
 */
using System;
using System.Collections.Generic;
using TorbeRo.Client.Options;

public class RecordList: List<ListEntry>
{
    public bool ContainsName(string name)
    {
        foreach (ListEntry entry in this)
        {
            if (String.Equals(entry.A(), name))
                return true;
        }
        return false;
    }

    public bool ContainsMatch(Settings settings)
    {
        // One signer is built per call and then queried once per entry until an entry has both an
        // origin and custom settings.
        var api = S3ClientFactory.CreateSigner(settings);
        foreach (var entry in this)
        {
            var result = api.GetStreamingDistribution(entry.A());
            if (result.HasOrigin && result.HasCustomSettings)
            {
                return true;
            }
        }
        return false;
    }
}
