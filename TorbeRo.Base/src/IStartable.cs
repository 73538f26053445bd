/// <summary>
/// Contract with a single Start method that begins work.
/// </summary>
public interface IStartable
{
    void Start();
}
