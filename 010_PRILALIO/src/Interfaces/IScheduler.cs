/*
 * Contract for running a schedule that is passed as an untyped object.
 */
namespace PRILALIO.Interfaces
{
    public interface IScheduler
    {
        void RunSchedule(object schedule);
    }
}
