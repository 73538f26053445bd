using log4net;
using log4net.Core;

/// <summary>
/// A named log4net logger; GetLogger(name) gives the logger of that name.
/// </summary>
public class LogFactory : LogImpl
{
    private LogFactory(ILogger logger) : base(logger)
    {
    }

    public static LogFactory GetLogger(string name)
    {
        return new LogFactory(LogManager.GetLogger(typeof(LogFactory).Assembly, name).Logger);
    }
}
