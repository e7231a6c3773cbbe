using GradingAssistDemo.Models;
using DrataNix;

namespace GradingAssistDemo.Mappers
{
    public static class GnssPositionDataContainers
    {
        public static GnssMessageCountParameters GetGnssMessageCountMappings(IFormsDevice device, IGnssPositionInfoParameters gnssPositionInfo = null)
        {
            // Id 2001 is a 4-byte monitoring value and matches
            // ParameterId.GnssPositionMessageCount.
            NumericParameterDescriptor genericDescriptor = new NumericParameterDescriptor(ParameterType.MonitoringInfo, 2001, "Gnss Message Count", false, 4);
            return new GnssMessageCountParameters(device, new NumericParameter(genericDescriptor), gnssPositionInfo);
        }

        public static GnssPositionInfoParameters GetGnssPositionInfoMappings(IFormsDevice device)
        {
            // Id 2002 must match ParameterId.GnssPositionInfo. Update depends on that id to
            // receive the 42-byte block.
            GnssPositionParameterDescriptor gnssPositionDescriptor = new GnssPositionParameterDescriptor(2002, "Gnss Position Info");
            return new GnssPositionInfoParameters(device, new GnssPositionParameter(gnssPositionDescriptor));
        }
    }
}
