using log4net;
using log4net.Core;

/// <summary>
/// A named log4net logger; a(name) gives the logger of that name.
/// </summary>
public class LogFactory : LogImpl
{
    private LogFactory(ILogger logger) : base(logger)
    {
    }

    public static LogFactory a(string name)
    {
        return new LogFactory(LogManager.GetLogger(typeof(LogFactory).Assembly, name).Logger);
    }
}
