/*
 * Delegate that takes strings, an item list, an output list, options and a last-part flag, and
 * returns bool.
 */
using ObjectInfo = ObjectEntry;
using System.Collections.Generic;
using TorbeRo.Base.Collections;

public delegate bool ItemFilterHandler(
    ReadOnlyList<string> data, List<ObjectInfo> items, List<ObjectInfo> filteredItems, TransferOptions options, bool lastPart);
