/*
 * Plain attendance record: reward day count, month, year and type.
 */
namespace LO_ClientNetwork
{
    public class AttendanceInfo
    {
        public int RewardDayCount;
        public int RewardMonth;
        public int RewardYear;
        public int Type;
    }
}
