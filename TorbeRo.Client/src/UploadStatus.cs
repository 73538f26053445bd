/// <summary>
/// Pairs a file name with an IndexedItem part. ToText formats both through a resource string,
/// passing the file name and the part's GetOwner() value.
/// </summary>
public class UploadStatus
{
    private IndexedItem m_part;
    private string m_filename;

    public UploadStatus(string filename, IndexedItem part)
    { 
        SetFilename(filename);
        SetPart(part);
    }

    public string ToText()
    {
        return string.Format(Resources2.StringTable.GetString46(), GetName(), GetUploadInfo().GetOwner());
    }


    public IndexedItem GetUploadInfo()
    {
        return m_part;
    }

    private void SetPart(IndexedItem part)
    {
        m_part = part;
    }

    public string GetName()
    {
        return m_filename;
    }

    private void SetFilename(string name)
    {
        m_filename = name;
    }
}
