/*
 * Builds the control-side parameter containers. Each wraps numeric parameters whose descriptors
 * give the wire type, the ParameterId cast to uint, a display name, a flag and a byte size that
 * matches the type. Each method returns a fresh container, so calling one twice gives two
 * independent instances.
 */
using GradingAssistDemo.Models;
using DrataNix;

namespace GradingAssistDemo.Mappers
{
    public static class GradingControlContainers
    {
        public static GradingImplementControlParameters GetImplementControlMappings(IFormsDevice device)
        {
            NumericParameterDescriptor descriptor = new NumericParameterDescriptor(ParameterType.U8, (uint)ParameterId.GradingImplementControl, "Grading Implement Control Action", false, 1);
            return new GradingImplementControlParameters(device, new NumericParameter(descriptor));
        }

        public static ControlResponseSensitivityParameters GetCrsMappings(IFormsDevice device)
        {
            NumericParameterDescriptor raiseDescriptor = new NumericParameterDescriptor(ParameterType.U8, (uint)ParameterId.RaiseGraiderCrs, "Grading Implement Control Action", false, 1);
            // The lower descriptor uses the same display name as the raise descriptor; only the id
            // tells the two apart when parsed responses are matched.
            NumericParameterDescriptor lowerDescriptor = new NumericParameterDescriptor(ParameterType.U8, (uint)ParameterId.LowerGraiderCrs, "Grading Implement Control Action", false, 1);
            return new ControlResponseSensitivityParameters(device, new NumericParameter(raiseDescriptor), new NumericParameter(lowerDescriptor));
        }

        public static SetPointControlParameters GetSetPointControlMappings(IFormsDevice device)
        {
            // Signed 32-bit and 4 bytes wide; this is the only descriptor here with the flag set.
            // SetPointControlParameters stores the set point in it as thousandths.
            NumericParameterDescriptor descriptor = new NumericParameterDescriptor(ParameterType.S32, (uint)ParameterId.ElevationSetPoint, "Elevation Set Point", true, 4);
            return new SetPointControlParameters(device, new NumericParameter(descriptor));
        }

        public static ControllerFeedbackParameters GetControllerFeedbackMappings(IFormsDevice device)
        {
            NumericParameterDescriptor descriptor = new NumericParameterDescriptor(ParameterType.MonitoringInfo, (uint)ParameterId.ControllerFeedback, "Controller Feedback parameters set", false, 4);
            return new ControllerFeedbackParameters(device, new NumericParameter(descriptor));
        }
    }
}
