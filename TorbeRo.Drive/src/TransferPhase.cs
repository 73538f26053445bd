internal enum TransferPhase
{
    /// <summary>
    /// Values are explicit; keep them in their current order.
    /// </summary>
    Idle = 0,
    Scanning = 1,
    Copying = 2,
    Verifying = 3,
    Finished = 4
}
