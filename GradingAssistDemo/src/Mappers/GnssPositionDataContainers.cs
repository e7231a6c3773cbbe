/*
 * Builds two satellite containers: a message count backed by a 4-byte monitoring value, and a
 * position record decoded from a fixed-size block. The count builder can take an existing position
 * container, which defaults to null.
 */
using GradingAssistDemo.Models;
using DrataNix;

namespace GradingAssistDemo.Mappers
{
    public static class GnssPositionDataContainers
    {
        public static GnssMessageCountParameters GetGnssMessageCountMappings(IFormsDevice device, IGnssPositionInfoParameters gnssPositionInfo = null)
        {
            // Id 2001 is a 4-byte monitoring value.
            NumericParameterDescriptor genericDescriptor = new NumericParameterDescriptor(ParameterType.MonitoringInfo, (uint)ParameterId.GnssPositionMessageCount, "Gnss Message Count", false, 4);
            // The optional position container is passed to the count container as given.
            return new GnssMessageCountParameters(device, new NumericParameter(genericDescriptor), gnssPositionInfo);
        }

        public static GnssPositionInfoParameters GetGnssPositionInfoMappings(IFormsDevice device)
        {
            // Update depends on this id to receive the 42-byte block.
            GnssPositionParameterDescriptor gnssPositionDescriptor = new GnssPositionParameterDescriptor((uint)ParameterId.GnssPositionInfo, "Gnss Position Info");
            return new GnssPositionInfoParameters(device, new GnssPositionParameter(gnssPositionDescriptor));
        }
    }
}
