/// <summary>
/// Event delegate that passes a sender together with schedule entry arguments.
/// </summary>
public delegate void DueGroupHandler(object sender, ScheduleEntryEventArgs e);
