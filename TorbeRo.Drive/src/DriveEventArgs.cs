/*
 * Immutable event data carrying a key, a value and an active flag. The constructor rejects a null
 * key or value, and the private one-argument overloads of each accessor act as setters used only
 * by the constructor.
 */
using System;
using App.Text;

class DriveEventArgs : EventArgs {
    string _key;
    string _value;
    bool _isActive;

    public string Key() {
        return _key;
    }

    void Key(string v) {
        _key = v;
    }

    public string Value() {
        return _value;
    }

    void Value(string v) {
        _value = v;
    }

    public bool IsActive() {
        return _isActive;
    }

    void IsActive(bool v) {
        _isActive = v;
    }

    public DriveEventArgs(string key, string value, bool isActive) {
        if (key == null) {
            throw new ArgumentNullException(Resources.StringTable.GetString117());
        }

        if (value == null) {
            throw new ArgumentNullException(Resources.StringTable.GetString118());
        }

        Key(key);
        Value(value);
        IsActive(isActive);
    }
}
