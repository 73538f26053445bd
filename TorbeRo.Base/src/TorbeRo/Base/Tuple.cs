/*
 * Immutable holders for one to three values; each larger tuple derives from the smaller one and
 * passes its leading values to the base constructor, so it can stand in wherever a smaller tuple
 * is expected.
 */
using System;
using System.Reflection;

namespace TorbeRo.Base
{
  [Obfuscation]
  public class Tuple<T1>
  {
    private readonly T1 _value1;

    public Tuple(T1 value1)
    {
      _value1 = value1;
    }

    public T1 Value1
    {
      get { return _value1; }
    }

    public static readonly Tuple<T1> Empty = new Tuple<T1>(default(T1));
  }

  [Obfuscation]
  public class Tuple<T1, T2> : Tuple<T1>
  {
    private readonly T2 _value2;

    public Tuple(T1 value1, T2 value2): base(value1)
    {
      _value2 = value2;
    }

    public T2 Value2
    {
      get { return _value2; }
    }

    /// <summary>
    /// Hides the base Empty, so the instance returned depends on the type named when reading it;
    /// every field holds its type's default value.
    /// </summary>
    public static new readonly Tuple<T1, T2> Empty = new Tuple<T1, T2>(default(T1), default(T2));
  }

  [Obfuscation]
  public class Tuple<T1, T2, T3>: Tuple<T1, T2>
  {
    private readonly T3 _value3;

    public Tuple(T1 value1, T2 value2, T3 value3): base(value1, value2)
    {
      _value3 = value3;
    }

    public T3 Value3
    {
      get
      {
        return _value3;
      }
    }

    public static new readonly Tuple<T1, T2, T3> Empty = new Tuple<T1, T2, T3>(default(T1), default(T2), default(T3));
  }
}
