namespace TorbeRo.Client.Options
{
    using System.Collections.Generic;

    /// <summary>
    /// Collection of Policy Settings.
    /// </summary>
    public class PolicySettingsCollection : List<PolicySettings>
    {
    }
}
