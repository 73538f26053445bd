/*
 * List of storage providers that skips null on add and finds a provider by the unique name in its
 * settings.
 */
using System;
using System.Collections.Generic;

using TorbeRo.Base.Cloud;
using TorbeRo.Client.Tasks;

public class InstanceList : List<StorageProviderBase>
{
    public void AddIfNotNull(StorageProviderBase instance)
    {
        if (instance == null)
        {
            return;
        }

        Add(instance);
    }

    public StorageProviderBase this[string uniqueName]
    {
        get
        {
            StorageProviderBase found = null;

            foreach (StorageProviderBase instance in this)
            {
                // Providers with null settings are passed over, the first match wins, and null
                // comes back when nothing matches.
                if (instance.GetSettings() != null && string.Equals(uniqueName, instance.GetSettings().UniqueName))
                {
                    found = instance;
                    break;
                }
            }

            return found;
        }
    }
}
