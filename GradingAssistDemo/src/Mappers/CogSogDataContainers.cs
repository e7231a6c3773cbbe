using GradingAssistDemo.Models;
using DrataNix;

namespace GradingAssistDemo.Mappers
{
    public static class CogSogDataContainers
    {
        public static CogSogInfoParameters GetCogSogInfoMappings(IFormsDevice device)
        {
            // Id 2008 must match ParameterId.CogSogInfo.
            CogSogParameterDescriptor cogSogInfoDescriptor = new CogSogParameterDescriptor(2008, "COG/SOG Info");
            return new CogSogInfoParameters(device, new CogSogParameter(cogSogInfoDescriptor));
        }
    }
}
