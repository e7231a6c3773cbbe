namespace DrataNix
{
    /// <summary>
    /// The value of one controller parameter and its wire bytes.
    /// </summary>
    public abstract class ControllerParameter
    {
        /// <summary>
        /// Creates a parameter for the descriptor.
        /// </summary>
        protected ControllerParameter(ControllerParameterDescriptor descriptor)
        {
            Descriptor = descriptor;
        }

        /// <summary>
        /// The descriptor, whose Id identifies the parameter on the wire.
        /// </summary>
        public ControllerParameterDescriptor Descriptor { get; private set; }

        /// <summary>
        /// True while a set sent to the controller is not yet acknowledged.
        /// </summary>
        public bool SetPending { get; set; }

        /// <summary>
        /// The decoded value.
        /// </summary>
        public abstract object Value { get; set; }

        /// <summary>
        /// Applies value bytes received from the controller.
        /// </summary>
        public abstract void Update(byte[] bytes);

        /// <summary>
        /// Applies value bytes set locally, to be sent to the controller.
        /// </summary>
        public abstract void SetValue(byte[] bytes);

        /// <summary>
        /// The value bytes to send to the controller.
        /// </summary>
        public abstract byte[] GetBytes();
    }
}
