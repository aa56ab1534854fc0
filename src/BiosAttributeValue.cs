namespace Torritix.TrustedDevice.Agent.Plugin.BiosAttributes
{
    using System.Diagnostics.CodeAnalysis;
    using Torritix.TrustedDevice.Common;

    /// <summary>
    /// A BIOS Attribute Value class.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Min", Justification = "This is part of the Yellowbrick API.")]
    public class BiosAttributeValue : IBiosAttributeValue
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BiosAttributeValue"/> class.
        /// </summary>
        /// <param name="value">the bios value.</param>
        /// <param name="min">the minimum value.</param>
        /// <param name="max">the maximum value.</param>
        public BiosAttributeValue(Variant<bool, ushort> value, ushort min, ushort max)
        {
            // Min and max are stored as given; nothing checks that the value lies between them.
            this.Value = value;
            this.MinValue = min;
            this.MaxValue = max;
        }

        /// <summary>
        /// Wraps a bool in the variant.
        /// </summary>
        private BiosAttributeValue(bool value, ushort min, ushort max)
            : this(new Variant<bool, ushort>(value), min, max)
        {
        }

        /// <summary>
        /// Wraps a ushort in the variant.
        /// </summary>
        private BiosAttributeValue(ushort value, ushort min, ushort max)
            : this(new Variant<bool, ushort>(value), min, max)
        {
        }

        /// <summary>
        /// Gets the BIOS Attribute Value.
        /// </summary>
        public Variant<bool, ushort> Value { get; }

        /// <summary>
        /// Gets the BIOS Attribute Minimum Value.
        /// </summary>
        public ushort MinValue { get; }

        /// <summary>
        /// Gets the BIOS Attribute Maximum Value.
        /// </summary>
        public ushort MaxValue { get; }
    }
}
