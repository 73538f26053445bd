/// <summary>
/// Holds a JSON property name and value that a parser kept without a dedicated field.
/// </summary>
public class ExtraProperty {
  public string PropertyName;
  public object PropertyValue;
}
