/*
 * Serializable owner record with an id and a display name.
 */
using System;

namespace TorbeRo.GoogleClient.Data
{
    [Serializable]
    public class Owner
    {
        public string ID;
        public string DisplayName;
    }
}
