/*
 * Plain list of Settings objects, adding no members of its own.
 */
using System.Collections.Generic;

namespace TorbeRo.Client.Options
{
    public class SettingsCollection : List<Settings> { }
}
