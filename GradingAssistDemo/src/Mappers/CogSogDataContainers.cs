/*
 * Builds the COG/SOG info container around one parameter whose descriptor uses the CogSogInfo id.
 */
using GradingAssistDemo.Models;
using DrataNix;

namespace GradingAssistDemo.Mappers
{
    public static class CogSogDataContainers
    {
        public static CogSogInfoParameters GetCogSogInfoMappings(IFormsDevice device)
        {
            // The id links device read results to this parameter.
            CogSogParameterDescriptor cogSogInfoDescriptor = new CogSogParameterDescriptor((uint)ParameterId.CogSogInfo, "COG/SOG Info");
            return new CogSogInfoParameters(device, new CogSogParameter(cogSogInfoDescriptor));
        }
    }
}
