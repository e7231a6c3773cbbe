/*
 * Exposes two byte-sized sensitivity settings, one for raising and one for lowering, each backed
 * by a NumericParameter. Setting a property clamps the value to the range from FirstCrsIndex to
 * LastCrsIndex, writes it to its parameter and raises the ready-to-send event for that parameter's
 * id. Incoming values raise ValueUpdated, which the two handlers turn into property-change
 * notifications. The handlers also clear RequestUpdate once both values have been received.
 */
using DrataNix;
using System;

namespace GradingAssistDemo.Models
{
    public class ControlResponseSensitivityParameters : ParameterContainer, IControlResponseSensitivityParameters
    {
        private NumericParameter _raiseGraderCrsParameter;
        private NumericParameter _lowerGraderCrsParameter;
        /// <summary>
        /// Each flag turns true on the first value for its parameter and is never reset here, so
        /// once both are true, every later value of either parameter sets RequestUpdate to false
        /// again.
        /// </summary>
        private bool bIsRaiseGraderCrsUpdated;
        private bool bIsLowerGraderCrsUpdated;

        /// <summary>
        /// The getter returns 0 when no parameter is set, but the setter would throw in that case.
        /// </summary>
        public byte RaiseGraderCrs
        {
            get
            {
                // A null Value converts to 0, while a numeric value above 255 makes Convert.ToByte
                // throw OverflowException.
                if (_raiseGraderCrsParameter != null)
                    return Convert.ToByte(_raiseGraderCrsParameter.Value);
                else
                    return 0;
            }
            set
            {
                byte valueNew;
                // A byte is never negative, so only the upper clamp has any effect. Values 10-255
                // are stored as 9.
                if (value >= GradingImplementControlInfo.FirstCrsIndex)
                    valueNew = value <= GradingImplementControlInfo.LastCrsIndex ? value : GradingImplementControlInfo.LastCrsIndex;
                else
                    valueNew = GradingImplementControlInfo.FirstCrsIndex;

                // The value is stored locally first and then queued for sending to the controller.
                _raiseGraderCrsParameter.SetValue(valueNew);
                FireParameterReadyToSendEvent((ParameterId)_raiseGraderCrsParameter.Descriptor.Id);
            }
        }

        public byte LowerGraderCrs
        {
            // Same getter rule as RaiseGraderCrs: it returns 0 when no parameter is set.
            get
            {
                if (_lowerGraderCrsParameter != null)
                    return Convert.ToByte(_lowerGraderCrsParameter.Value);
                else
                    return 0;
            }
            set
            {
                byte valueNew;
                // Same clamp as RaiseGraderCrs: anything above LastCrsIndex becomes LastCrsIndex,
                // and anything below FirstCrsIndex becomes FirstCrsIndex.
                if (value >= GradingImplementControlInfo.FirstCrsIndex)
                    valueNew = value <= GradingImplementControlInfo.LastCrsIndex ? value : GradingImplementControlInfo.LastCrsIndex;
                else
                    valueNew = GradingImplementControlInfo.FirstCrsIndex;

                _lowerGraderCrsParameter.SetValue(valueNew);
                FireParameterReadyToSendEvent((ParameterId)_lowerGraderCrsParameter.Descriptor.Id);
            }
        }

        public ControlResponseSensitivityParameters(IFormsDevice device, NumericParameter raiseGraderCrsParameter, NumericParameter lowerGraderCrsParameter) : base(device)
        {
            _raiseGraderCrsParameter = raiseGraderCrsParameter;
            _lowerGraderCrsParameter = lowerGraderCrsParameter;
            Parameters.Add(_raiseGraderCrsParameter);
            Parameters.Add(_lowerGraderCrsParameter);
            // The handlers set the received flags; without them RequestUpdate would stay true.
            _raiseGraderCrsParameter.ValueUpdated += RaiseGraiderCrs_OnValueUpdated;
            _lowerGraderCrsParameter.ValueUpdated += LowerGraiderCrs_OnValueUpdated;

            // Set Application Parameter Type
            ApplicationParameterType = ApplicationParameterType.ControlResponseSensitivity;

            // Stays true until each handler has run at least once.
            RequestUpdate = true;
        }

        /// <summary>
        /// The update request stays on until both values have arrived, in either order.
        /// </summary>
        private void RaiseGraiderCrs_OnValueUpdated(object sender, GenericEventArgs<uint> e)
        {
            bIsRaiseGraderCrsUpdated = true;
            FirePropertyChangedEvent("RaiseGraderCrs");
            if (bIsRaiseGraderCrsUpdated && bIsLowerGraderCrsUpdated) RequestUpdate = false;
        }
        private void LowerGraiderCrs_OnValueUpdated(object sender, GenericEventArgs<uint> e)
        {
            // Mirror of the raise handler; whichever of the two runs second clears RequestUpdate.
            bIsLowerGraderCrsUpdated = true;
            FirePropertyChangedEvent("LowerGraderCrs");
            if (bIsRaiseGraderCrsUpdated && bIsLowerGraderCrsUpdated) RequestUpdate = false;
        }
    }
}
