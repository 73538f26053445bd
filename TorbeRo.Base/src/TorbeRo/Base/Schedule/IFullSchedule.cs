/*
 * Declares a UseFullSchedule flag, settable forced-full ScheduleSettings, and a diff-size
 * condition with its on/off flag.
 */
namespace TorbeRo.Base.Schedule
{
    public interface IFullSchedule
    {
        bool UseFullSchedule { get; }
        ScheduleSettings ForceFullSchedule { get; set; }
        bool ForceFullApplyDiffSizeCondition { get; set; }
        int ForceFullDiffSizeCondition { get; set; }
    }
}
