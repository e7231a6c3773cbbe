using DrataNix;
using System;

namespace GradingAssistDemo.Models
{
    /// <summary>
    /// Describes the satellite position parameter and creates its store instance.
    /// </summary>
    public class GnssPositionParameterDescriptor : ControllerParameterDescriptor
    {
        #region Constructor

        /// <summary>
        /// The parameter type is fixed to GnssPosition. Only the id and the name vary.
        /// </summary>
        public GnssPositionParameterDescriptor(uint id, string name) : base(ParameterType.GnssPosition, id, name) { }

        #endregion

        #region Methods

        /// <summary>
        /// Validates whether the parameter meets validation requirements.  This class is abstract so that each implementation can implement
        /// the proper validation based on the type of parameter.
        /// </summary>
        /// <param name="parameter">The parameter to validate.</param>
        /// <returns>An empty string if the parameter is valid, otherwise a message.</returns>
        public string Validate(GnssPositionParameter parameter)
        {
            // Every position record passes validation.
            return null;
        }

        /// <summary>
        /// Validates whether the parameter meets validation requirements.  This class is abstract so that each implementation can implement
        /// the proper validation based on the type of parameter.
        /// </summary>
        /// <param name="parameter">The parameter to validate.</param>
        /// <returns>An empty string if the parameter is valid, otherwise a message.</returns>
        public override string Validate(ControllerParameter parameter) => parameter is GnssPositionParameter validatedParameter ?
          Validate(validatedParameter) : throw new ArgumentException("Incorrect parameter type for validation.");

        /// <summary>
        /// Validates whether the parameter meets validation requirements.  This class is abstract so that each implementation can implement
        /// the proper validation based on the type of parameter.
        /// </summary>
        /// <returns>Null of the parameter is valid, otherwise a message.</returns>
        public override string Validate()
        {
            return null;
        }

        /// <summary>
        /// Creates a new instance of a parameter.  This class is abstract so that instances can be of the correct type.
        /// </summary>
        /// <returns>A new instance of the parameter class.</returns>
        public override ControllerParameter CreateStoreInstance()
        {
            // The instance is bound to this descriptor, and its Descriptor.Id routes incoming
            // fragments to it.
            return new GnssPositionParameter(this);
        }

        #endregion
    }
}
