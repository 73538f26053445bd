/// <summary>
/// AppErrorBase exception whose constructors only pass an optional message and inner exception to
/// the base.
/// </summary>
public class ContainerException2 : AppErrorBase
{
    public ContainerException2() : base() 
    {
    }

	public ContainerException2(string message) : base(message) 
    {
    }

    public ContainerException2(string message, System.Exception innerException) 
    : base(message, innerException) 
    {
    }
}
