/*
 * Applies incoming device packets to the shared parameter containers. Read responses overwrite
 * parameter values with what the device reports, except for parameters with a set still pending.
 * Set responses clear that pending flag, which SetValue on a parameter raises before sending.
 * Parameters are matched by descriptor id across all containers, and the first match wins.
 */
using GradingAssistDemo.Models;
using DrataNix;
using System.Collections.Generic;
using System.Linq;

namespace GradingAssistDemo.Communication
{
    public class ParsingEngine
    {
        private readonly IDeviceConnection _deviceConnection;
        private readonly IList<IParameterContainer> _parameterContainers;

        public ParsingEngine(IDeviceConnection deviceConnection, IList<IParameterContainer> parameterContainers)
        {
            _deviceConnection = deviceConnection;
            _parameterContainers = parameterContainers;
            _deviceConnection.PacketReceived += OnPacketReceived;
        }

        private void OnPacketReceived(IDeviceConnection device, PacketReceivedEventArgs args)
        {
            int index = 0;

            // The read parser runs on every packet, whatever its type; its fragments are used only
            // in the read-response branch below.
            IList<ParameterReadResultFragment> fragments = ParameterReadParser.GetParameterResults(args.ReceivedPacket.Packet, ref index);

            if (args.ReceivedPacket.Packet.Type == PacketType.ParameterReadResponse)
            {
                foreach (var fragment in fragments)
                {
                    //Update received parameters based on the results the device returned and not what we asked for.
                    var parameter = _parameterContainers.SelectMany(x => x.Parameters)
                                               .FirstOrDefault(y => y.Descriptor.Id == fragment.ParameterId);

                    // Skipping pending parameters keeps a periodic read from overwriting a value
                    // just set in the app before the device confirms it.
                    if (parameter != null && !parameter.SetPending)
                    {
                        parameter.Update(fragment.Value);
                    }
                }
            }
            else if (args.ReceivedPacket.Packet.Type == PacketType.ParameterSetResponse)
            {
                // Reset so the set parser starts from the beginning of the packet, since the read
                // parser may have advanced the index.
                index = 0;
                foreach (var fragment in ParameterSetParser.GetParameterResults(args.ReceivedPacket.Packet, ref index))
                {
                    var parameter = _parameterContainers.SelectMany(x => x.Parameters)
                                               .FirstOrDefault(y => y.Descriptor.Id == fragment.ParameterId);
                    if (parameter != null)
                    {
                        parameter.SetPending = false;
                    }
                }

            }
        }
    }
}
