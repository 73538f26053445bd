/*
 * Event data holding one message string, fixed at construction and read through GetMessage.
 */
using System;

public class MessageEventArgs : EventArgs {
    private string m_message;

    public MessageEventArgs(string _Value) {
        this.SetMessage(_Value);
    }

    public string GetMessage() {
        return this.m_message;
    }

    private void SetMessage(string value) {
        this.m_message = value;
    }
}
