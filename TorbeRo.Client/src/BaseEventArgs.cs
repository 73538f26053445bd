/*
 * Empty EventArgs base that MessageEventArgs2 and similar arguments derive from.
 */
using System;

public class BaseEventArgs : EventArgs
{
}
