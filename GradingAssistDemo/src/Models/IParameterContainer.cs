using DrataNix;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GradingAssistDemo.Models
{
    /// <summary>
    /// Contract that the sending and parsing engines use for every container.
    /// </summary>
    public interface IParameterContainer : INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when user or external device changes parameter and is ready to send to the controller.
        /// </summary>
        event EventHandler<GenericEventArgs<ParameterId>> ParameterReadyToSend;

        /// <summary>
        /// Gets the constituent parameters.
        /// </summary>
        IList<ControllerParameter> Parameters { get; }

        /// <summary>
        /// Identifies which application concept the container represents.
        /// </summary>
        ApplicationParameterType ApplicationParameterType { get; }

        /// <summary>
        /// Opts the container's parameters into each read poll.
        /// </summary>
        bool RequestUpdate { get; set; }
    }
}
