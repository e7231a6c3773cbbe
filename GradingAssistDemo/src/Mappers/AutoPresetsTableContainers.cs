using GradingAssistDemo.Models;
using DrataNix;

namespace GradingAssistDemo.Mappers
{
    public static class AutoPresetsTableContainers
    {
        public static AutoPresetsTableParameters GetAutoPresetsTableMappings(IFormsDevice device)
        {
            // Id 2009 must match ParameterId.AutoPresetsTable.
            AutoPresetsTableParameterDescriptor autoPresetsTableDescriptor = new AutoPresetsTableParameterDescriptor(2009, "AutoPresetsTable");
            return new AutoPresetsTableParameters(device, new AutoPresetsTableParameter(autoPresetsTableDescriptor));
        }
    }
}
