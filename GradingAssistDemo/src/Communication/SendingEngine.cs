/*
 * Sends parameter traffic to the device in two ways. A background poll builds one read packet per
 * cycle that asks for every parameter of each container whose RequestUpdate is set, and sends it
 * even when no container asks. Separately, each container's ParameterReadyToSend event triggers a
 * set packet for that single parameter, built and sent on a thread-pool task. ParsingEngine
 * handles the responses to both.
 */
using SelleTia;
using GradingAssistDemo.Models;
using DrataNix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace GradingAssistDemo.Communication
{
    public class SendingEngine : IDisposable
    {
        private readonly IDeviceConnection _deviceConnection;
        private readonly IList<IParameterContainer> _parameterContainers;
        private readonly IBackgroundPoll _poller;
        private readonly ParameterReadFormatter _readFormatter;
        private IAnalyticsLogger _Logger;

        public SendingEngine(IDeviceConnection deviceConnection, IList<IParameterContainer> parameterContainers, IBackgroundPoll poller, IAnalyticsLogger logger)
        {
            _readFormatter = new ParameterReadFormatter();
            _Logger = logger;
            // Gives the reusable read formatter a starting packet; each poll re-initializes it
            // with the connection's address before adding parameters.
            _readFormatter.CreatePacket(0);
            _deviceConnection = deviceConnection;
            _parameterContainers = parameterContainers;
            // Handlers are attached before polling starts; containers added to the list later are
            // not subscribed.
            SubscribeToSendEvents();
            _poller = poller;
            _poller.PollMethod = ParameterReader;
            _poller.StartPolling();
        }

        private void SubscribeToSendEvents()
        {
            foreach (IParameterContainer container in _parameterContainers)
            {
                container.ParameterReadyToSend += OnParameterReadyToSend;
            }
        }

        private void OnParameterReadyToSend(object sender, GenericEventArgs<ParameterId> e)
        {
            // The event carries a ParameterId enum, cast to uint to match descriptor ids; for
            // example, GradingImplementControl becomes 2003.
            uint id = (uint)e.EventData;
            try
            {
                ControllerParameter parameter = _parameterContainers.SelectMany(x => x.Parameters).FirstOrDefault(y => y.Descriptor.Id == id);
                if (parameter != null)
                {
                    // The set packet is built and sent off the raising thread, so a property
                    // setter returns without waiting for the send.
                    Task.Run(async () =>
                    {
                        if (parameter != null)
                        {

                            ParameterSetFormatter formatter = new ParameterSetFormatter();
                            formatter.CreatePacket(_deviceConnection.Address);
                            formatter.Add(parameter);
                            formatter.CompletePacket();
                            _deviceConnection.Send(formatter.Packet);

                        }
                    });
                }
            }
            catch (Exception ex)
            {
                _Logger.LogException(ex, new Dictionary<string, string>() { { "Where", "Parameter Ready to Send" } });
            }
        }

        #region Methods

        internal bool ParameterReader()
        {
            _readFormatter.Initialize(_deviceConnection.Address);

            foreach (IParameterContainer container in _parameterContainers)
            {
                if (container.RequestUpdate)
                {
                    foreach (ControllerParameter parameter in container.Parameters)
                    {
                        // Parameters are added in container order, then in each container's own
                        // order.
                        _readFormatter.Add(parameter, true);
                    }
                }
            }
            _readFormatter.CompletePacket();
            _deviceConnection.Send(_readFormatter.Packet);

            return true;
        }

        public void Dispose()
        {
            _poller.StopPolling();
        }
        #endregion
    }
}
