/// <summary>
/// AppErrorBase exception that can carry a byte payload, which only the message-and-payload
/// constructor sets. Payload returns null when none was given, otherwise a fresh copy, so callers
/// cannot change the stored bytes.
/// </summary>
public class PayloadException : AppErrorBase
{
    private byte[] payload;

	public PayloadException() : base() 
    { 
    }

	public PayloadException(string message) : base(message) 
    { 
    }

    public PayloadException(string message, System.Exception innerException) 
    : base(message, innerException) 
    { 
    }

    public PayloadException(string message, byte[] payload) : base(message)
    {
        this.payload = payload;
    }

    public byte[] Payload
    {
        get
        {
            if (this.payload == null)
	        {
	            return null;
	        }
	
	        return (byte[])this.payload.Clone();
        }
    }
}
