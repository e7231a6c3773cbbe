/*
 * Event arguments reporting whether pairing succeeded, with a numeric result code.
 */
using System;

namespace DrataNix
{
    public class PairingCompletedEventArgs : EventArgs
    {
        public bool Succeeded { get; set; }
        public uint Result { get; set; }
    }
}
