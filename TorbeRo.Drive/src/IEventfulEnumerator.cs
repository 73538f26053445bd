/*
 * Enumerator that also raises events per item, on failure, on completion and on close.
 */
using System;
using System.Collections.Generic;

internal interface IEventfulEnumerator<T> : IEnumerator<T>
{
    event EventHandler<EnumerationArgs<T>> Enumerated;
    event EventHandler<ErrorArgs> Failed;
    event EventHandler Completed;
    event EventHandler Closed;
}
