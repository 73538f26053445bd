/*
 * Event data carrying one boolean, read back through Enabled().
 */
using System;

class ExistsCompletedArgs : EventArgs {
    bool _enabled;

    public bool Enabled() {
        return _enabled;
    }

    void Enabled(bool value) {
        _enabled = value;
    }

    public ExistsCompletedArgs(bool b) {
        Enabled(b);
    }
}
