namespace Torritix.TrustedDevice.Agent.Plugin.BiosAttributes
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Threading;
    using Torritix.TrustedDevice.Common;
    using Torritix.TrustedDevice.Common.DataObjects;
    using Torritix.TrustedDevice.Common.Interfaces;
    using Torritix.TrustedDevice.SMBiosTableLib;
    using Torritix.TrustedDevice.SMBiosTableLib.TorritixCommand;
    using Torritix.TrustedDevice.SMBiosTableLib.Tokens;

    /// <summary>
    /// Datasource portion of the BIOS Attributes plugin.
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Token", Justification = "Token is the agreed upon term here.")]
    public partial class BiosAttributePlugin : IBiosAttributePlugin
    {
        /// <summary>
        /// Shared by IsReady, InitializePlugin and StopPlugin, so readiness is never read while the
        /// commands are being built or torn down.
        /// </summary>
        private readonly object _syncObject = new object();

        /// <summary>
        /// Gets value from bios attribute token.
        /// </summary>
        /// <param name="token">the bios token ID.</param>
        /// <returns>A BIOS Attribute value object.</returns>
        [ExceptionHandling(HasDefaultExceptionHandler = false)]
        [ExceptionHandling(ThrownException = typeof(BiosGetAttributeValueException), UnitTestGeneratedException = typeof(TorritixCommandException))]
        public IBiosAttributeValue GetValue(ushort token)
        {
            try
            {
                // Runs first so any failure below is reported through the plugin's exception
                // handling.
                this.ExceptionHandlerSetup();

                // Resolves the raw token ID to its attribute first; an unsupported ID fails here
                // with a TorritixCommandException before any value is read.
                var attr = this.TorritixCommand.GetAttributeToken(token);
                var data = this.TorritixCommand.GetCurrentValue(attr);

                return new BiosAttributeValue(data.Value, data.Min, data.Max);
            }
            catch (TorritixCommandException ex)
            {
                // The caller only sees BiosGetAttributeValueException, with the command exception
                // kept as its inner exception.
                this.RaiseException(string.Empty);
                throw new BiosGetAttributeValueException(ex);
            }
        }

        /// <summary>
        /// Gets value from bios custom attribute token.
        /// </summary>
        /// <param name="customToken">the custom bios token.</param>
        /// <returns>A BIOS Attribute value object.</returns>
        [ExceptionHandling(HasDefaultExceptionHandler = false)]
        [ExceptionHandling(ThrownException = typeof(BiosGetAttributeValueException), UnitTestGeneratedException = typeof(TorritixCommandException))]
        public IBiosAttributeValue GetValue(CustomToken customToken)
        {
            try
            {
                this.ExceptionHandlerSetup();

                IBiosAttributeData data = null;

                switch (customToken)
                {
                    case CustomToken.ActiveBootList:
                        {
                            var bootList = this.TorritixCommand.GetActiveBootList();

                            // The boot list enum is cast to ushort and reported with a fixed range
                            // of 0 to 2, so a value outside 0..2 from the command still passes
                            // through unchecked.
                            data = new BiosAttributeData((ushort)bootList, (ushort)bootList, 0, 2);
                            break;
                        }

                    case CustomToken.AdminPasswordState:
                        {
                            // Password state maps to 1 when enabled and 0 when not, with range 0
                            // to 1.
                            var state = this.TorritixCommand.IsAdminPasswordEnabled() ? (ushort)1 : (ushort)0;

                            data = new BiosAttributeData(state, state, 0, 1);
                            break;
                        }
                }

                // Only happens for a CustomToken with no case above, for example a value cast from
                // an unlisted number.
                if (data == null)
                {
                    // Reuses the command exception type so the catch below wraps it like any other
                    // command failure.
                    throw new TorritixCommandException(87);
                }

                return new BiosAttributeValue(data.Value, data.Min, data.Max);
            }
            catch (TorritixCommandException ex)
            {
                // Unlike the other overloads, this passes the exception itself rather than an
                // empty message.
                this.RaiseException(ex);
                throw new BiosGetAttributeValueException(ex);
            }
        }

        /// <summary>
        /// Gets value from bios attribute token.
        /// </summary>
        /// <param name="token">the bios token handle.</param>
        /// <returns>A BIOS Attribute value object.</returns>
        [ExceptionHandling(HasDefaultExceptionHandler = false)]
        [ExceptionHandling(ThrownException = typeof(BiosGetAttributeValueException), UnitTestGeneratedException = typeof(TorritixCommandException))]
        [ExceptionHandling(ThrownException = typeof(ArgumentNullException), UnitTestGeneratedException = typeof(ArgumentNullException))]
        public IBiosAttributeValue GetValue(IAttributeTokenHandle token)
        {
            try
            {
                this.ExceptionHandlerSetup();

                // The null check sits inside the try so ArgumentNullException is reported through
                // RaiseException before being rethrown unchanged.
                if (token == null)
                {
                    throw new ArgumentNullException(nameof(token));
                }

                // Uses the wrapped token directly, avoiding the ID lookup done by the ushort
                // overload.
                IBiosAttributeData data = this.TorritixCommand.GetCurrentValue(token.TokenHandle);

                return new BiosAttributeValue(data.Value, data.Min, data.Max);
            }
            catch (ArgumentNullException)
            {
                this.RaiseException(string.Empty);
                throw;
            }
            catch (TorritixCommandException ex)
            {
                this.RaiseException(string.Empty);
                throw new BiosGetAttributeValueException(ex);
            }
        }

        /// <summary>
        /// Gets all the supported tokens on the current platform.
        /// </summary>
        /// <returns>A collection of all bios tokens supported on the system.</returns>
        [ExceptionHandling(IgnoreExceptionTesting = true)]
        public IEnumerable<IAttributeTokenHandle> GetSupportedTokens()
        {
            // Yields nothing when initialization never built the command, so callers get an empty
            // sequence instead of an exception.
            if (this.TorritixCommand != null)
            {
                // This is an iterator: the refresh runs only when enumeration starts, and again on
                // every new enumeration.
                this.TorritixCommand.RefreshAttributeTokens();

                var tokens = this.TorritixCommand.GetSupportedTokens();
                foreach (IBiosAttributeToken token in tokens)
                {
                    yield return new AttributeTokenHandle(token);
                }
            }
        }

        /// <summary>
        /// Gets the list of all PLDM attribute names.
        /// </summary>
        /// <param name="cancellationToken">the <see cref="CancellationToken"/> from the caller to cancel the method.</param>
        /// <returns>a collection of PLDM attribute names.</returns>
        [ExceptionHandling(IgnoreExceptionTesting = true)]
        public IEnumerable<string> GetPldmAttributeNames(CancellationToken cancellationToken)
        {
            // No null guard or exception wrapping here, unlike the other lookups.
            return this.TorritixCommand.GetPldmAttributeNames(cancellationToken);
        }

        /// <summary>
        /// Gets the <see cref="PldmAttributeType"/> by passing in the Attribute Name.
        /// </summary>
        /// <param name="attributeName">the attribute name.</param>
        /// <returns>The attribute type.</returns>
        [ExceptionHandling(HasDefaultExceptionHandler = false)]
        [ExceptionHandling(ThrownException = typeof(BiosGetAttributeValueException), UnitTestGeneratedException = typeof(TorritixCommandException))]
        public PldmAttributeType GetPldmAttributeType(string attributeName)
        {
            try
            {
                this.ExceptionHandlerSetup();

                return this.TorritixCommand.GetPldmAttributeType(attributeName);
            }
            catch (KeyNotFoundException ex)
            {
                this.RaiseException(string.Empty);
                throw new BiosGetAttributeValueException("No attribute with name '" + attributeName + "'", ex);
            }
            catch (TorritixCommandException ex)
            {
                this.RaiseException(string.Empty);
                throw new BiosGetAttributeValueException(ex);
            }
        }

        /// <summary>
        /// Gets the PLDM Attribute Value.
        /// </summary>
        /// <param name="wmiHelper">the WMI helper.</param>
        /// <param name="wmiEnumerator">the WMI enumerator.</param>
        /// <param name="attributeName">the attribute name.</param>
        /// <returns>the PLDM consolidated value.</returns>
        [ExceptionHandling(HasDefaultExceptionHandler = false)]
        [ExceptionHandling(ThrownException = typeof(BiosGetAttributeValueException), UnitTestGeneratedException = typeof(TorritixCommandException))]
        public Torritix.TrustedDevice.SMBiosTableLib.Interfaces.IPldmConsolidatedValue GetPldmAttributeValue(
            IWmiHelperWrapper wmiHelper,
            IEnumerator<System.Management.ManagementBaseObject> wmiEnumerator,
            string attributeName)
        {
            try
            {
                this.ExceptionHandlerSetup();

                return this.TorritixCommand.GetPldmAttributeValue(wmiHelper, wmiEnumerator, attributeName);
            }
            catch (TorritixCommandException ex)
            {
                this.RaiseException(string.Empty);
                throw new BiosGetAttributeValueException(ex);
            }
        }

        /// <summary>
        /// Gets whether the plugin is active and ready to provide data.
        /// </summary>
        /// <returns>true if the plugin is active; otherwise false.</returns>
        [ExceptionHandling(IgnoreExceptionTesting = true)]
        public bool IsReady()
        {
            // Locking makes this wait for an in-progress InitializePlugin or StopPlugin, so Active
            // is only seen once setup has finished.
            lock (this._syncObject)
            {
                if (this.GetManagerState() == Common.Enums.ManagerState.Active)
                {
                    return true;
                }

                return false;
            }
        }
    }
}
