/// <summary>
/// Converts paths both ways, through EncodePath and DecodePath.
/// </summary>
internal interface IPathTranslator
{
    string EncodePath(string path);
    string DecodePath(string path);
}
