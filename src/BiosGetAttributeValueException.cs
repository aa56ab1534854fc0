/*
 * Exception raised when a BIOS attribute cannot be read, carrying an optional integer Code. The
 * constructor taking a TorritixCommandException copies its Code and keeps it as the inner
 * exception. GetObjectData writes Code under its property name and the serialization constructor
 * reads it back under that name, so Code survives a round trip.
 */
using System;
using System.Runtime.Serialization;
using Torritix.TrustedDevice.SMBiosTableLib.TorritixCommand;

namespace Torritix.TrustedDevice.Agent.Plugin.BiosAttributes
{
    /// <summary>
    /// Represent exceptions which may occur while reading bios attributes
    /// </summary>
    [Serializable]
    public class BiosGetAttributeValueException : Exception
    {
        /// <summary>
        /// Reason for query failure
        /// </summary>
        public int? Code { get; set; }

        /// <summary>
        /// default constructor
        /// </summary>
        public BiosGetAttributeValueException() : base("default exception")
        {
        }

        /// <inheritdoc />
        public BiosGetAttributeValueException(string message) : base(message)
        {
        }

        /// <inheritdoc />
        public BiosGetAttributeValueException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <inheritdoc />
        public BiosGetAttributeValueException(TorritixCommandException nestedException) : base("Failed to read attribute",
            nestedException)
        {
            // The base constructor has already received the argument by this point; without this
            // check, reading Code below would fail with a NullReferenceException instead.
            if (nestedException == null)
            {
                throw new ArgumentNullException(nameof(nestedException));
            }

            Code = nestedException.Code;
        }

        /// <inheritdoc />
        protected BiosGetAttributeValueException(SerializationInfo serializationInfo,
            StreamingContext streamingContext)
            : base(serializationInfo, streamingContext)
        {
            try
            {
                // This key must match the one written in GetObjectData.
                Code = (int?)serializationInfo.GetValue(nameof(Code), typeof(int?));
            }
            catch (Exception e)
            {
                // Here e is the lookup failure, so Code gets its HResult rather than null.
                Code = e.HResult; //if code was no found in serialization info, then use exception's HResult
            }
        }

        /// <inheritdoc />
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // A null info is ignored, so neither Code nor the base fields are written.
            if (info != null)
            {
                info.AddValue(nameof(Code), Code);
                base.GetObjectData(info, context);
            }
        }
    }
}
