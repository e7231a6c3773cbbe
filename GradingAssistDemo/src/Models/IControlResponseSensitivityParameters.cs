/*
 * Write-only raise and lower control response sensitivity values, one byte each.
 */
namespace GradingAssistDemo.Models
{
    public interface IControlResponseSensitivityParameters
    {
        byte RaiseGraderCrs { set; }
        byte LowerGraderCrs { set; }
    }
}
