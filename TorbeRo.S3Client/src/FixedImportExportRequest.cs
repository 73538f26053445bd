/// <summary>
/// Always requires a signature: the getter returns true and the setter ignores its value.
/// </summary>
internal class FixedImportExportRequest : ImportExportRequest
{
    public override bool RequiresSignature()
    {
        return true;
    }

    public override void SetRequiresSignature(bool value)
    {
    }
}
