/*
 * Exposes Min1DC and Max1DC bounds, a SetMinMax call and an update event.
 */
namespace GradingAssistDemo.Models
{
    public interface IAutoPresetsTableParameters : IParameterUpdated
    {
        ushort Min1DC { get; set; }
        ushort Max1DC { get; set; }
        void SetMinMax();
    }
}
