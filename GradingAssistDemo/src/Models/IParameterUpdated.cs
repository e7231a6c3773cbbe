/*
 * A single event raised when a container's parameters have been updated.
 */
using System;

namespace GradingAssistDemo.Models
{
    public interface IParameterUpdated
    {
        event EventHandler ParametersUpdated;
    }
}
