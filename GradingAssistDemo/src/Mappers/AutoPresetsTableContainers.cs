/*
 * Builds the auto presets table container around one parameter tied to the given device.
 */
using GradingAssistDemo.Models;
using DrataNix;

namespace GradingAssistDemo.Mappers
{
    public static class AutoPresetsTableContainers
    {
        public static AutoPresetsTableParameters GetAutoPresetsTableMappings(IFormsDevice device)
        {
            // Parsing matches device responses to parameters by this id, so it must be unique
            // across containers.
            AutoPresetsTableParameterDescriptor autoPresetsTableDescriptor = new AutoPresetsTableParameterDescriptor((uint)ParameterId.AutoPresetsTable, "AutoPresetsTable");
            return new AutoPresetsTableParameters(device, new AutoPresetsTableParameter(autoPresetsTableDescriptor));
        }
    }
}
