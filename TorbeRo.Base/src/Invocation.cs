/*
 * Holds a non-empty name with its arguments and renders both as text, and a missing argument list
 * is replaced by the shared ArgumentList.Empty.
 */
using System;

internal class Invocation
{
  private string name;
  private ArgumentList arguments;

  public ArgumentList Arguments
  {
    get
    {
      return this.arguments;
    }
  }

  public string Name
  {
    get
    {
      return this.name;
    }
  }

  /// <summary>
  /// A null name throws ArgumentNullException and an empty one throws ArgumentException. A null
  /// argument list becomes ArgumentList.Empty, so Arguments is never null afterwards.
  /// </summary>
  public Invocation(string name, ArgumentList arguments)
  {
    if (name == null)
      throw new ArgumentNullException(Strings.Messages.SL());
    if (name.Length == 0)
      throw new ArgumentException(TorbeRo.Base.Properties.Resources.strConstructorNameCannotBeEmpty, Strings.Messages.SL());
    this.name = name;
    if (arguments == null)
      arguments = ArgumentList.Empty;
    this.arguments = arguments;
  }

  public override string ToString()
  {
    System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
    stringBuilder.Append(Strings.Messages.Sl());
    stringBuilder.Append(this.name);
    stringBuilder.Append(Strings.Messages.ao());
    if (this.arguments != null)
    {
      // Arguments are appended back to back with no separator, each through
      // StringBuilder.Append(object).
      for (int index = 0; index < this.arguments.Count; index = checked (index + 1))
        stringBuilder.Append(this.arguments[index]);
    }
    stringBuilder.Append(Strings.Messages.ap());
    return stringBuilder.ToString();
  }
}
