/*
 * Internal enumerator over file entry infos that also returns an IntPtr value.
 */
using System;
using System.Collections.Generic;

internal interface IEntryEnumerator : IEnumerator<IFileEntryInfo>
{
    IntPtr GetHandleValue();
}
