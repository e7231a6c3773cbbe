/*
 * Course-over-ground reference codes; values 2 to 4 mark error, null and undefined states.
 */
namespace GradingAssistDemo.Models
{
    public enum COGReference : int
    {
        True = 0,
        Magnetic = 1,
        Error = 2,
        Null = 3,
        Undefined = 4,
    }
}
