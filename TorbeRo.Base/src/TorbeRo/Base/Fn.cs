namespace TorbeRo.Base
{
    /// <summary>
    /// Delegate shapes for zero to five arguments, with contravariant arguments and a covariant
    /// result.
    /// </summary>
    public delegate TResult Fn<out TResult>();

    public delegate TResult Fn<in T1, out TResult>(T1 arg1);

    public delegate TResult Fn<in T1, in T2, out TResult>(T1 arg1, T2 arg2);

    public delegate TResult Fn<in T1, in T2, in T3, out TResult>(T1 arg1, T2 arg2, T3 arg3);

    public delegate TResult Fn<in T1, in T2, in T3, in T4, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4);

    public delegate TResult Fn<in T1, in T2, in T3, in T4, in T5, out TResult>(T1 arg1, T2 arg2, T3 arg3, T4 arg4, T5 arg5);
}
