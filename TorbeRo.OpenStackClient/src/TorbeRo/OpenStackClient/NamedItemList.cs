/*
 * List of listing entries that records each added item's full path as lastItemHash on its parent
 * listing.
 */
using System.Collections.Generic;

namespace TorbeRo.OpenStackClient
{
    namespace Data
    {
        [System.Reflection.Obfuscation]
        public class NamedItemList<T> : List<T> where T : StorageNodeBase
        {
            /// <summary>
            /// This hides List.Add rather than overriding it, so it runs only through a
            /// NamedItemList reference, and Parent must be set before any Add.
            /// </summary>
            public new void Add(T item)
            {
                base.Add(item);
                Parent.lastItemHash = item.GetFullPath();
            }

            public ContainerListing Parent { get; set; }
        }
    }
}
