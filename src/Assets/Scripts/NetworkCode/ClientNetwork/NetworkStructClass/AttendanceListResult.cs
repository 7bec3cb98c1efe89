/*
 * A DefaultResult with attendance type and reward day, month, year.
 */
namespace LO_ClientNetwork
{
    public class AttendanceListResult : DefaultResult
    {
        public int AttendanceType;
        public int RewardDayCount;
        public int RewardMonth;
        public int RewardYear;
    }
}
