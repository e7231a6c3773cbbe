/*
 * Exposes course and speed over ground with their reference, an update event and a request method.
 */
namespace GradingAssistDemo.Models
{
    public interface ICogSogInfoParameters : IParameterUpdated
    {
        COGReference CogReference { get; set; }
        double COG { get; set; }
        double SOG { get; set; }

        void RequestCogSogData();
    }
}
