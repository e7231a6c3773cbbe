/*
 * Holds the inclusive control response sensitivity index range, 0 through 9, as constants.
 */
namespace GradingAssistDemo.Models
{
    public class GradingImplementControlInfo
    {
        public const byte FirstCrsIndex = 0;
        public const byte LastCrsIndex = 9;
        public GradingImplementControlInfo() { }
    }
}
