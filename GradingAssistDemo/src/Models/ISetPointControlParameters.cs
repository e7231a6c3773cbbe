/*
 * Write-only set point given as a double; the implementation stores it in thousandths.
 */
namespace GradingAssistDemo.Models
{
    public interface ISetPointControlParameters
    {
        double SetPoint { set; }
    }
}
