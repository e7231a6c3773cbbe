/*
 * Base for the parameter containers. It owns the Parameters list that subclasses fill and raises
 * two events. PropertyChanged is posted to the UI thread through the device, while
 * ParameterReadyToSend fires synchronously on the caller's thread for the sending engine to
 * handle.
 */
using DrataNix;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace GradingAssistDemo.Models
{
    public class ParameterContainer : IParameterContainer
    {
        private readonly IFormsDevice _device;

        #region Constructors

        public ParameterContainer(IFormsDevice device)
        {
            _device = device;
            // Starts empty; subclass constructors add their parameters, and the engines read this
            // list directly.
            Parameters = new List<ControllerParameter>();
        }
        #endregion

        #region Events

        /// <summary>
        /// Occurs when Property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        public event EventHandler<GenericEventArgs<ParameterId>> ParameterReadyToSend;

        #endregion

        #region Parameters

        /// <summary>
        /// Gets the constituent parameters.
        /// </summary>
        public IList<ControllerParameter> Parameters { get; protected set; }

        public ApplicationParameterType ApplicationParameterType { get; protected set; }

        /// <summary>
        /// When true, the sending engine's poll requests every parameter of this container on each
        /// cycle.
        /// </summary>
        public bool RequestUpdate { get; set; }
        #endregion

        #region Methods

        protected void FirePropertyChangedEvent(string property)
        {
            _device.FireOnUiThread(PropertyChanged, this, new PropertyChangedEventArgs(property));
        }

        protected void FireParameterReadyToSendEvent(ParameterId id)
        {
            EventsHelper.Fire(ParameterReadyToSend, this, new GenericEventArgs<ParameterId>(id));
        }
        #endregion
    }
}
