/// <summary>
/// Lazily created singleton ITextProvider whose five label properties return fixed signing-header
/// strings from S3Constants.SignatureHeaders. Instance uses double-checked locking: the volatile
/// field is read without a lock, then checked again inside a lock on syncRoot, so concurrent first
/// calls build one object, and the private constructor allows no other instances. The labels do not
/// follow the numbering of the constants: First, Second and Third map to 32, 33 and 34, but
/// FourthLabel returns SigningHeader36 and FifthLabel returns SigningHeader35.
/// </summary>
internal class ResourceTextProvider : ITextProvider
{
    private ResourceTextProvider()
    {
    }
    private static volatile ITextProvider instance;

    public static ITextProvider Instance
    {
        get
        {
            if (instance == null)
            {
                lock (syncRoot)
                {
                    if (instance == null)
                    {
                        instance = new ResourceTextProvider();
                    }
                }
            }

            return instance;
        }
    }

    private static object syncRoot = new object();

    public override string FirstLabel
    {
        get { return S3Constants.SignatureHeaders.SigningHeader32; }
    }

    public override string ThirdLabel
    {
        get { return S3Constants.SignatureHeaders.SigningHeader34; }
    }

    public override string FifthLabel
    {
        get { return S3Constants.SignatureHeaders.SigningHeader35; }
    }

    public override string SecondLabel
    {
        get { return S3Constants.SignatureHeaders.SigningHeader33; }
    }

    public override string FourthLabel
    {
        get { return S3Constants.SignatureHeaders.SigningHeader36; }
    }
}
