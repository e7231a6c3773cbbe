using DrataNix;
using System;

namespace GradingAssistDemo.Models
{
    public class AutoPresetsTableParameters : ParameterContainer, IAutoPresetsTableParameters, IParameterUpdated
    {
        public event EventHandler ParametersUpdated;

        private AutoPresetsTableParameter _parameter;

        /// <summary>
        /// Default shown until the controller sends a value; SetMinMax also writes into this same
        /// object before passing it on.
        /// </summary>
        private AutoPresetsTable info = new AutoPresetsTable()
        {
            Preset0Min = 250,
            Preset0Max = 600
        };

        /// <summary>
        /// Preset 1 Minimum parameter.
        /// </summary>
        private ushort min1DC;
        /// <summary>
        /// The setter only stages the value, and the getter keeps showing the stored one until
        /// SetMinMax succeeds; a value not staged keeps the stored one.
        /// </summary>
        public ushort Min1DC
        {
            get
            {
                if (_parameter.Value != null)
                    return ((AutoPresetsTable)_parameter.Value).Preset0Min;
                else
                    return info.Preset0Min;
            }
            set
            {
                min1DC = value;                
            }
        }

        /// <summary>
        /// Preset 1 Maximum parameter.
        /// </summary>
        private ushort max1DC;
        public ushort Max1DC
        {
            get
            {
                if (_parameter.Value != null)
                    return ((AutoPresetsTable)_parameter.Value).Preset0Max;
                else
                    return info.Preset0Max;
            }
            set
            {
                max1DC = value;
            }
        }

        /// <summary>
        /// The pair is accepted only when min &lt; max and max &lt;= 1000, for example 250 and 600.
        /// Anything else just refreshes the bindings so the UI reverts.
        /// </summary>
        public void SetMinMax()
        {
            if(min1DC < max1DC && max1DC <= 1000)
            {
                info.Preset0Min = min1DC;
                info.Preset0Max = max1DC;

                _parameter.SetValue(info);
                FireParameterReadyToSendEvent((ParameterId)_parameter.Descriptor.Id);
            }
            else
            {
                OnValueUpdated(this, null);
            }
                
        }

        public AutoPresetsTableParameters(IFormsDevice device, AutoPresetsTableParameter parameter) : base(device)
        {
            _parameter = parameter;
            Parameters.Add(_parameter);
            _parameter.ValueUpdated += OnValueUpdated;
            min1DC = Min1DC;
            max1DC = Max1DC;

            // Set Application Parameter Type
            ApplicationParameterType = ApplicationParameterType.AutoPresetsTable;

            RequestUpdate = true;
        }

        /// <summary>
        /// The first value received ends the initial update request; the staged pair starts again
        /// from the stored one.
        /// </summary>
        private void OnValueUpdated(object sender, GenericEventArgs<uint> e)
        {
            RequestUpdate = false;
            min1DC = Min1DC;
            max1DC = Max1DC;
            FirePropertyChangedEvent("Min1DC");
            FirePropertyChangedEvent("Max1DC");

            if (ParametersUpdated != null)
                ParametersUpdated(sender, e);
        }
    }
}
