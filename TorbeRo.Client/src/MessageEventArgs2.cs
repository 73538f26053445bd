/// <summary>
/// Event arguments carrying one message string, which can be replaced later through Message.
/// </summary>
public class MessageEventArgs2 : BaseEventArgs
{
    private string message;

    public MessageEventArgs2(string message)
    {
        Message = message;
    }

    public string Message
    {
        get { return message; }
        set { message = value; }
    }
}
