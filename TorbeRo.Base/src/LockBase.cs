/// <summary>
/// Contract whose paired Begin and Finish calls bracket a section of work.
/// </summary>
public interface LockBase
{
    void Begin();

    void Finish();
}
