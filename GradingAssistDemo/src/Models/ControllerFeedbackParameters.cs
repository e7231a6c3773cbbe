/*
 * Decodes one 32-bit controller feedback word from a NumericParameter into the action in progress,
 * four error flags and three support flags, each read fresh from the parameter's current value by
 * shifting and masking. ControllerStatus joins them into one line of text, and each ValueUpdated
 * raises change notification only for that text, not for the separate flags. RequestUpdate is set
 * at construction and not cleared in this class.
 */
using DrataNix;
using System;

namespace GradingAssistDemo.Models
{
    public class ControllerFeedbackParameters : ParameterContainer, IControllerFeedbackParameters
    {
        /// <summary>
        /// Bits 0 to 7 hold the action code, bits 8 to 11 the error flags and bits 29 to 31 the
        /// support flags; each single-bit mask applies after the bit is shifted down to position 0.
        /// </summary>
        private const byte ActionInProgressOffset = 0;
        /// <summary>
        /// With offset 0 the shift leaves 0xFF unchanged, and ActionInProgress masks without
        /// shifting, which holds only while this offset stays 0.
        /// </summary>
        private const uint ActionInProgressMask = (uint)0xFF << ActionInProgressOffset;

        private const byte GpsTimeoutErrorOffset = 8;
        private const uint GpsTimeoutErrorMask = 0x1;

        private const byte ValveOutputErrorOffset = 9;
        private const uint ValveOutputErrorMask = 0x1;

        private const byte ValveOverdriveErrorOffset = 10;
        private const uint ValveOverdriveErrorMask = 0x1;

        private const byte InvalidGpsErrorOffset = 11;
        private const uint InvalidGpsErrorMask = 0x1;

        private const byte GnssPositionSupportOffset = 31;
        private const uint GnssPositionSupportMask = 0x1;

        private const byte AltitudeDeltaSupportOffset = 30;
        private const uint AltitudeDeltaSupportMask = 0x1;

        private const byte CogSogSupportOffset = 29;
        private const uint CogSogSupportMask = 0x1;

        private NumericParameter _param;

        public GraderControlAction ActionInProgress { get { return (GraderControlAction)((Convert.ToUInt32(_param.Value) & ActionInProgressMask)); } }
        public bool GpsTimeoutError { get { return Convert.ToBoolean((Convert.ToUInt32(_param.Value) >> GpsTimeoutErrorOffset) & GpsTimeoutErrorMask); } }
        public bool ValveOutputError { get { return Convert.ToBoolean((Convert.ToUInt32(_param.Value) >> ValveOutputErrorOffset) & ValveOutputErrorMask); } }
        public bool ValveOverdriveError { get { return Convert.ToBoolean((Convert.ToUInt32(_param.Value) >> ValveOverdriveErrorOffset) & ValveOverdriveErrorMask); } }
        public bool InvalidGpsError { get { return Convert.ToBoolean((Convert.ToUInt32(_param.Value) >> InvalidGpsErrorOffset) & InvalidGpsErrorMask); } }
        public bool GnssPositionIsSupported { get { return Convert.ToBoolean((Convert.ToUInt32(_param.Value) >> GnssPositionSupportOffset) & GnssPositionSupportMask); } }
        public bool AltitudeDeltaIsSupported { get { return Convert.ToBoolean((Convert.ToUInt32(_param.Value) >> AltitudeDeltaSupportOffset) & AltitudeDeltaSupportMask); } }
        public bool CogSogIsSupported { get { return Convert.ToBoolean((Convert.ToUInt32(_param.Value) >> CogSogSupportOffset) & CogSogSupportMask); } }
        public string ControllerStatus
        {
            get
            {
                // Example: the word 0xA0000203 gives action code 3, ValveOutput from bit 9 and
                // support bits 31 and 29, so the text reads the action for 3, then
                // Error(:ValveOutput::) NMEA2K(1:0:1); errors not set leave empty slots between
                // the colons.
                return string.Format("{0} Error({1}:{2}:{3}:{4}) NMEA2K({5}:{6}:{7})", 
                    ActionInProgress, 
                    GpsTimeoutError ? "GpsTimeout" : string.Empty, 
                    ValveOutputError ? "ValveOutput" : string.Empty,
                    ValveOverdriveError ? "ValveOverdrive" : string.Empty,
                    InvalidGpsError ? "InvalidGps" : string.Empty,
                    GnssPositionIsSupported ? "1" : "0",
                    AltitudeDeltaIsSupported ? "1" : "0",
                    CogSogIsSupported ? "1" : "0");
            }
        }

        private void OnValueUpdated(object sender, GenericEventArgs<uint> e)
        {
            FirePropertyChangedEvent("ControllerStatus");
        }

        public ControllerFeedbackParameters(IFormsDevice device, NumericParameter param) : base(device)
        {
            _param = param;
            Parameters.Add(_param);
            _param.ValueUpdated += OnValueUpdated;

            // Set Application Parameter Type
            ApplicationParameterType = ApplicationParameterType.ControllerFeedback;

            RequestUpdate = true;
        }
    }
}
