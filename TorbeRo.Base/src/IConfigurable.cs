/// <summary>
/// Contract for objects that set themselves up from a storage context.
/// </summary>
public interface IConfigurable
{
    void Configure(IStorageContext context);
}
