/*
 * Assembles the full list of parameter containers that the sending and parsing engines share, each
 * created for the same device. The order matters: the engines flatten the list and take the first
 * parameter whose id matches, and the read poll adds parameters in this order.
 */
using GradingAssistDemo.Models;
using DrataNix;
using System.Collections.Generic;

namespace GradingAssistDemo.Mappers
{
    public static class ParameterContainers
    {
        public static IEnumerable<IParameterContainer> GetParameterContainers(IFormsDevice device)
        {
            List<IParameterContainer> parameterContainers = new List<IParameterContainer>();

            GnssPositionInfoParameters gnssPositionInfo = GnssPositionDataContainers.GetGnssPositionInfoMappings(device);
            GradingImplementControlParameters gradingImplementControl = GradingControlContainers.GetImplementControlMappings(device);
            ControlResponseSensitivityParameters crs = GradingControlContainers.GetCrsMappings(device);
            SetPointControlParameters setPointControl = GradingControlContainers.GetSetPointControlMappings(device);
            ControllerFeedbackParameters controllerFeedback = GradingControlContainers.GetControllerFeedbackMappings(device);
            CogSogInfoParameters cogSogInfo = CogSogDataContainers.GetCogSogInfoMappings(device);
            AutoPresetsTableParameters autoPresetsTable = AutoPresetsTableContainers.GetAutoPresetsTableMappings(device);

            // Containers with RequestUpdate set are polled. The grading control and set-point
            // containers clear it, so they are sent only when changed.
            parameterContainers.Add(gnssPositionInfo);
            parameterContainers.Add(gradingImplementControl);
            parameterContainers.Add(crs);
            parameterContainers.Add(setPointControl);
            parameterContainers.Add(controllerFeedback);
            parameterContainers.Add(cogSogInfo);
            parameterContainers.Add(autoPresetsTable);

            return parameterContainers;
        }

    }
}
