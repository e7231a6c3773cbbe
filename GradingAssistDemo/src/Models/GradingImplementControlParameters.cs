/*
 * Exposes one U8 parameter as a GraderControlAction. Setting an action stores its byte code and
 * raises ParameterReadyToSend, which the sending engine turns into a set packet. RequestUpdate is
 * off, so the value is left out of read polls.
 */
using DrataNix;
using System;

namespace GradingAssistDemo.Models
{
    public class GradingImplementControlParameters : ParameterContainer, IGradingImplementControlParameters
    {
        private NumericParameter _parameter;

        #region Parameters

        public GraderControlAction ControlAction
        {
            get
            {
                return (GraderControlAction)Convert.ToByte(_parameter.Value);
            }
            set
            {
                // For example, ValveLower is stored as 3.
                _parameter.SetValue((byte)value);
                FireParameterReadyToSendEvent((ParameterId)_parameter.Descriptor.Id);
            }
        }
        #endregion
        #region Constructors

        public GradingImplementControlParameters(IFormsDevice device, NumericParameter parameter) : base(device)
        {
            _parameter = parameter;
            Parameters.Add(_parameter);
            ApplicationParameterType = ApplicationParameterType.GraderControlAction;
            RequestUpdate = false;
        }
        #endregion
    }
}
