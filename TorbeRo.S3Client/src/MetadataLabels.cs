/*
 * Holds 23 label strings that are loaded from the string table when this static class is first
 * initialized and fixed from then on.
 */
using App.Strings;

/// <summary>
/// The fields are numbered in sequence: Label01 holds GetString122 and each following label takes
/// the next entry, up to Label23 with GetString144. If entries are added or moved, this mapping has
/// to stay in step with the string table.
/// </summary>
public static class MetadataLabels {
  public static readonly string Label01 = StringTable.GetString122();
  public static readonly string Label02 = StringTable.GetString123();
  public static readonly string Label03 = StringTable.GetString124();
  public static readonly string Label04 = StringTable.GetString125();
  public static readonly string Label05 = StringTable.GetString126();
  public static readonly string Label06 = StringTable.GetString127();
  public static readonly string Label07 = StringTable.GetString128();
  public static readonly string Label08 = StringTable.GetString129();
  public static readonly string Label09 = StringTable.GetString130();
  public static readonly string Label10 = StringTable.GetString131();
  public static readonly string Label11 = StringTable.GetString132();
  public static readonly string Label12 = StringTable.GetString133();
  public static readonly string Label13 = StringTable.GetString134();
  public static readonly string Label14 = StringTable.GetString135();
  public static readonly string Label15 = StringTable.GetString136();
  public static readonly string Label16 = StringTable.GetString137();
  public static readonly string Label17 = StringTable.GetString138();
  public static readonly string Label18 = StringTable.GetString139();
  public static readonly string Label19 = StringTable.GetString140();
  public static readonly string Label20 = StringTable.GetString141();
  public static readonly string Label21 = StringTable.GetString142();
  public static readonly string Label22 = StringTable.GetString143();
  public static readonly string Label23 = StringTable.GetString144();
}
