/*
 * Tracks a controller message counter held in a NumericParameter and republishes it as
 * GnssMessageCount. Each ValueUpdated from the parameter first asks the optional position
 * container for fresh data. It then copies the value into the property, which raises a change
 * notification.
 */
using DrataNix;
using System;

namespace GradingAssistDemo.Models
{
    public class GnssMessageCountParameters : ParameterContainer, IGnssMessageCountParameters
    {
        private NumericParameter _parameter;
        /// <summary>
        /// Optional; when it is null, new counts only update GnssMessageCount.
        /// </summary>
        private IGnssPositionInfoParameters gnssPositionInfoParameters;

        private uint _gnssMessageCount;
        public uint GnssMessageCount
        {
            get { return _gnssMessageCount; }
            set
            {
                // The setter always notifies, even when the count is unchanged.
                _gnssMessageCount = value;
                FirePropertyChangedEvent("GnssMessageCount");
            }
        }

        /// <summary>
        /// Each new count also asks for fresh position data, so the position is re-read whenever
        /// the controller's message count changes.
        /// </summary>
        private void OnNewGnssPositionData(object sender, GenericEventArgs<uint> e)
        {
            if(gnssPositionInfoParameters != null)
                gnssPositionInfoParameters.RequestGnssData();

            // Convert.ToUInt32 throws OverflowException for a negative or too large stored value.
            GnssMessageCount = Convert.ToUInt32(_parameter.Value);
        }

        public GnssMessageCountParameters(IFormsDevice device, NumericParameter gnssMessageCountParameter, IGnssPositionInfoParameters gnssPositionInfo = null) : base(device)
        {
            _parameter = gnssMessageCountParameter;
            gnssPositionInfoParameters = gnssPositionInfo;
            Parameters.Add(_parameter);
            _parameter.ValueUpdated += OnNewGnssPositionData;

            // Set Application Parameter Type
            ApplicationParameterType = ApplicationParameterType.GnssMessageCount;

            RequestUpdate = true;
        }
    }
}
