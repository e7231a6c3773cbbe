/*
 * Exposes a GNSS fix as converted values: a date and time, coordinates as doubles and dilution
 * values as floats. It also has an update event and a request method.
 */
using System;

namespace GradingAssistDemo.Models
{
    public interface IGnssPositionInfoParameters : IParameterUpdated
    {
        DateTime PositionDateTime { get; set; }
        double Longitude { get; set; }
        double Latitude { get; set; }
        double Elevation { get; set; }
        GnssTypeOfSystem TypeOfSystem { get; set; }
        GnssMethod Method { get; set; }
        GnssIntegrity Integrity { get; set; }
        byte NumberOfSVs { get; set; }
        float Hdop { get; set; }
        float Pdop { get; set; }

        void RequestGnssData();
    }
}
