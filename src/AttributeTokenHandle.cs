namespace Torritix.TrustedDevice.Agent.Plugin.BiosAttributes
{
    using Torritix.TrustedDevice.SMBiosTableLib;

    /// <summary>
    /// Interface abstracting away loose tuple pair.
    /// </summary>
    public interface IAttributeTokenHandle : IInternalAttributeTokenHandle
    {
        /// <summary>
        /// Gets the BIOS token id handle.
        /// </summary>
        ushort Token { get; }

        /// <summary>
        /// Gets the type of the attribute.
        /// </summary>
        AttributeTokenType AttributeType { get; }
    }

    /// <summary>
    /// Attribute token handling class.
    /// </summary>
    public sealed class AttributeTokenHandle : IAttributeTokenHandle
    {
        /// <summary>
        /// May be null if constructed with null; Token and AttributeType then throw on access.
        /// </summary>
        private IBiosAttributeToken InternalTokenHandle { get; }

        /// <summary>
        /// Explicit, so the wrapped token is reachable only through IInternalAttributeTokenHandle.
        /// </summary>
        IBiosAttributeToken IInternalAttributeTokenHandle.TokenHandle => this.InternalTokenHandle;

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeTokenHandle"/> class.
        /// </summary>
        /// <param name="tokenHandle">the BIOS attribute token to wrap.</param>
        public AttributeTokenHandle(IBiosAttributeToken tokenHandle)
        {
            // Stores the token without checking for null.
            this.InternalTokenHandle = tokenHandle;
        }

        /// <summary>
        /// Gets the BIOS token id handle.
        /// </summary>
        public ushort Token => this.InternalTokenHandle.Token;

        /// <summary>
        /// Gets the type of the attribute.
        /// </summary>
        public AttributeTokenType AttributeType =>
            this.InternalTokenHandle.IsBoolean
                ? AttributeTokenType.Boolean
                : AttributeTokenType.Variable;
    }
}
