/*
 * Event data type that carries nothing beyond EventArgs itself.
 */
using System;

public class NoDataEventArgs : EventArgs {
    public NoDataEventArgs() {
    }
}
