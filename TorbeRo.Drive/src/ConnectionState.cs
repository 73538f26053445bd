/// <summary>
/// Connection states; zero is Unknown, so an unset value reads Unknown.
/// </summary>
internal enum ConnectionState
{
    Unknown = 0,
    Pending = 1,
    Ready = 2,
    Failed = 3
}
