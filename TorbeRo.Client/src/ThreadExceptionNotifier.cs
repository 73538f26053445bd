using System;
using System.Threading;
using System.Windows.Forms;

/// <summary>
/// Global Exception Handler
/// </summary>
public static class ThreadExceptionNotifier {
    /// <summary>
    /// Occurs when application has not handled exceptions in threads
    /// </summary>
    private static event ThreadExceptionEventHandler GlobalException;

    /// <summary>
    /// Adds a handler for exceptions not handled in threads
    /// </summary>
    /// <param name="handler">The handler.</param>
    public static void AddThreadExceptionHandler(ThreadExceptionEventHandler handler) {
        // Handlers are held by a static event and stay alive until removed.
        GlobalException += handler;
    }

    /// <summary>
    /// Removes a handler for exceptions not handled in threads
    /// </summary>
    /// <param name="handler">The handler.</param>
    public static void RemoveThreadExceptionHandler(ThreadExceptionEventHandler handler) {
        GlobalException -= handler;
    }

    /// <summary>
    /// Invokes the exception event
    /// </summary>
    /// <param name="ex">The exception which needs to be reported.</param>
    internal static void RaiseThreadException(Exception ex) {
        // With no handler attached, the exception is silently dropped.
        if (GlobalException != null) {
            // Sender is always null because the notifier is static; handlers must rely on the
            // event args.
            GlobalException(null, new ThreadExceptionEventArgs(ex));
        }
    }
}
