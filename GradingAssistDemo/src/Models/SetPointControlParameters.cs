/*
 * Wraps one S32 parameter as a write-only set point. Each assignment stores the value and raises
 * ParameterReadyToSend, and read polls skip it.
 */
using DrataNix;

namespace GradingAssistDemo.Models
{
    public class SetPointControlParameters : ParameterContainer, ISetPointControlParameters
    {
        private NumericParameter _parameter;

        #region Parameters
        public double SetPoint
        {
            set
            {
                // Stored as thousandths truncated toward zero: 2.5 becomes 2500 and -0.0017
                // becomes -1.
                _parameter.SetValue((int)(value * 1000));
                FireParameterReadyToSendEvent((ParameterId)_parameter.Descriptor.Id);
            }
        }
        #endregion

        public SetPointControlParameters(IFormsDevice device, NumericParameter parameter) : base(device)
        {
            _parameter = parameter;
            Parameters.Add(_parameter);
            ApplicationParameterType = ApplicationParameterType.ElevationSetPoint;
            RequestUpdate = false;
        }
    }
}
