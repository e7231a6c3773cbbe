namespace DrataNix
{
    /// <summary>
    /// Describes one controller parameter and creates instances that hold its value.
    /// </summary>
    public abstract class ControllerParameterDescriptor
    {
        /// <summary>
        /// Creates a descriptor. The id is sent on the wire as a u16.
        /// </summary>
        protected ControllerParameterDescriptor(ParameterType type, uint id, string name)
        {
            Type = type;
            Id = id;
            Name = name;
        }

        /// <summary>
        /// The kind of value.
        /// </summary>
        public ParameterType Type { get; private set; }

        /// <summary>
        /// The parameter id.
        /// </summary>
        public uint Id { get; private set; }

        /// <summary>
        /// The display name.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Returns null when the parameter is valid, otherwise a message.
        /// </summary>
        public abstract string Validate(ControllerParameter parameter);

        /// <summary>
        /// Returns null when the descriptor is valid, otherwise a message.
        /// </summary>
        public abstract string Validate();

        /// <summary>
        /// Creates a parameter of the matching type.
        /// </summary>
        public abstract ControllerParameter CreateStoreInstance();
    }
}
