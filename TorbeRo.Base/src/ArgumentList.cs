/*
 * Read-only wrapper around an argument list; Empty is one shared instance holding no items.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

internal class ArgumentList : ReadOnlyCollection<object>
{
  public ArgumentList(IList<object> list)
    : base(list)
  {
  }

  public static readonly ArgumentList Empty = new ArgumentList((IList<object>) new List<object>());
}
