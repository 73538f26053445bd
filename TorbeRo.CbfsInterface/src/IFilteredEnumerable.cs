/// <summary>
/// An enumerable that also hands out an enumerator for a mask string.
/// </summary>
public interface IFilteredEnumerable<T0> : System.Collections.Generic.IEnumerable<T0>
{
    System.Collections.Generic.IEnumerator<T0> EnumerateMatching(string mask);
}
