/*
 * Get and set contract for the grader control action sent to the controller.
 */
namespace GradingAssistDemo.Models
{
    public interface IGradingImplementControlParameters
    {
        GraderControlAction ControlAction { get; set; }
    }
}
