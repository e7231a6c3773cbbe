/*
 * Exposes a controller's course and speed over ground, read from a CogSogParameter's value as a
 * packed CogSogInfo record, as scaled properties. Until the parameter holds a value, a default
 * record with reference True and zero course and speed is read instead. Each ValueUpdated raises
 * change notification for all three properties and then ParametersUpdated.
 */
using System;
using System.Runtime.InteropServices;
using DrataNix;

namespace GradingAssistDemo.Models
{
    /// <summary>
    /// Explicit offsets with Pack = 1 lay the fields back to back: one byte, then ushorts at bytes
    /// 1 and 3, five bytes in all.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Pack = 1)]
    public class CogSogInfo
    {
        [FieldOffset(0)]
        public byte CogReference;
        [FieldOffset(1)]
        public ushort COG;
        [FieldOffset(3)]
        public ushort SOG;
    }

    public class CogSogInfoParameters : ParameterContainer, ICogSogInfoParameters, IParameterUpdated
    {
        public event EventHandler ParametersUpdated;

        private CogSogParameter _parameter;

        private CogSogInfo emptyInfo = new CogSogInfo()
        {
            CogReference = (byte)COGReference.True,
            COG = 0,
            SOG = 0
        };

        private CogSogInfo Info
        {
            get
            {
                if (_parameter.Value != null)
                    return (CogSogInfo)_parameter.Value;
                else
                    return emptyInfo;
            }
        }

        public COGReference CogReference
        {
            get
            {
                // Any raw byte at or above Undefined's value is reported as Undefined instead of
                // an unnamed enum value.
                return (Info.CogReference < (byte)COGReference.Undefined
                    ? (COGReference)Info.CogReference : COGReference.Undefined);
            }
            set
            {
            }
        }

        public double COG
        {
            // Raw COG counts 0.0001 steps, so 31416 reads as 3.1416.
            get { return (Info.COG * 0.0001); }
            set
            {
            }
        }

        public double SOG
        {
            // Raw SOG counts 0.01 steps, so 250 reads as 2.5.
            get { return (Info.SOG * 0.01); }
            set
            {
            }
        }

        public CogSogInfoParameters(IFormsDevice device, CogSogParameter parameter) : base(device)
        {
            _parameter = parameter;
            Parameters.Add(_parameter);
            _parameter.ValueUpdated += OnValueUpdated;

            // Set Application Parameter Type
            ApplicationParameterType = ApplicationParameterType.CogSogInfo;

            RequestUpdate = true;
        }

        private void OnValueUpdated(object sender, GenericEventArgs<uint> e)
        {
            FirePropertyChangedEvent("CogReference");
            FirePropertyChangedEvent("COG");
            FirePropertyChangedEvent("SOG");

            if (ParametersUpdated != null)
                ParametersUpdated(sender, e);
        }

        public void RequestCogSogData()
        {
            RequestUpdate = true;
        }
    }
}
