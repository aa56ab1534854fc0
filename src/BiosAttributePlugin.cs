/*
 * Sets up the BIOS Attributes plugin and runs its start and stop steps. The first constructor
 * stores injected command, raw command and PLDM table objects, while the agent-only constructor
 * leaves them null. Both read the assembly file version and publish it in PluginInfo.
 * InitializePlugin builds any missing dependencies in a fixed order, and marks the plugin Active
 * only if a command object exists afterwards. StopPlugin releases the commands. Both take
 * _syncObject, the same lock IsReady uses, so readiness is never read partway through a state
 * change.
 */
namespace Torritix.TrustedDevice.Agent.Plugin.BiosAttributes
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using Torritix.TrustedDevice.Common;
    using Torritix.TrustedDevice.Common.DataObjects;
    using Torritix.TrustedDevice.Common.Interfaces;
    using Torritix.TrustedDevice.SMBiosTableLib;
    using Torritix.TrustedDevice.SMBiosTableLib.TorritixCommand;

    /// <summary>
    /// Class used to contain logic for retrieving values from BIOS.
    /// </summary>
    [Torritix.Client.Framework.Common.Annotations.Plugin(PluginId, PluginName, Version = PluginVersion)]
    [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Token", Justification = "Token is the agreed upon term here.")]
    public partial class BiosAttributePlugin : TrustedDevicePluginBase, IBiosAttributePlugin
    {
        /// <summary>
        /// PluginId feeds the plugin attribute, the base-class Guid and PluginInfo.PluginGuid, so
        /// all three stay the same. PluginVersion is reported as the API version, while
        /// PluginInfo.PluginVersion comes from the file version.
        /// </summary>
        private const string PluginName = "BIOS Attributes";
        private const string PluginId = "9A8D9299-AAAB-4749-9B16-8CB91A00746D";
        private const string PluginDescription = "BIOS Attribute Plugin";
        private const string PluginVersion = "1.0";
        private const string PluginLogId = "BIOSATTR";

        /// <summary>
        /// Initializes a new instance of the <see cref="BiosAttributePlugin"/> class.
        /// </summary>
        /// <param name="agent">the agent hosting the plugin.</param>
        /// <param name="torritixCommand">Torritix Command usermode lib.</param>
        /// <param name="torritixRawCommand">the Torritix Raw Command.</param>
        /// <param name="pldmAttributeTable">the PLDM Attribute Table.</param>
        /// <param name="logHelper">A standard logger.</param>
        public BiosAttributePlugin(Torritix.Client.Framework.Interfaces.IAgent agent, ITorritixCommand torritixCommand, ITorritixRawCommand torritixRawCommand, IPldmAttributeTable pldmAttributeTable, ILogHelper logHelper)
            : base(agent, new Guid(PluginId), logHelper, PluginLogId)
        {
            // Update the logger so it uses the log helper
            this.LogHelper = logHelper;

            // Record dependency injected items
            this.TorritixCommand = torritixCommand;
            this.TorritixRawCommand = torritixRawCommand;
            this.PldmAttributeTable = pldmAttributeTable;
            string pluginVersion;

            try
            {
                // The version comes from the file metadata of the executing assembly's location,
                // not from the PluginVersion constant.
                pluginVersion =
                    System.Diagnostics.FileVersionInfo.GetVersionInfo(
                        System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
            }
            catch (Exception ex)
            {
                // The failure is logged and rethrown, so the plugin is never built without a
                // version. The ?. means a null injected logger skips logging instead of hiding the
                // original exception.
                this.LogHelper?.LogException("Failed to initialize plugin", ex);
                throw;
            }

            // Configure information about how this plugin should be viewed and accessed by other framework objects.
            this.PluginInfo = new Client.Framework.Common.AgentPluginInfo()
            {
                PluginName = PluginName,
                PluginGuid = Guid.Parse(PluginId),
                PluginVersion = pluginVersion,
                PluginApiVersion = PluginVersion,
                PluginDescription = PluginDescription,
                PluginState = Resources.ManagerStateActive,
                PoliciesEnforced = true,
                PluginEnabled = true
            };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BiosAttributePlugin"/> class.
        /// </summary>
        /// <param name="agent">the agent hosting the plugin.</param>
        public BiosAttributePlugin(Torritix.Client.Framework.Interfaces.IAgent agent)
            : base(agent, new Guid(PluginId), logHelper: null, logId: PluginLogId)
        {
            // No dependencies are stored here, so all three properties start null and Initialize
            // must build all of them.
            string pluginVersion;

            try
            {
                pluginVersion =
                    System.Diagnostics.FileVersionInfo.GetVersionInfo(
                        System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion;
            }
            catch (Exception ex)
            {
                this.LogHelper?.LogException("Failed to initialize plugin", ex);
                throw;
            }

            // Configure information about how this plugin should be viewed and accessed by other framework objects.
            this.PluginInfo = new Client.Framework.Common.AgentPluginInfo()
            {
                PluginName = PluginName,
                PluginGuid = Guid.Parse(PluginId),
                PluginVersion = pluginVersion,
                PluginApiVersion = PluginVersion,
                PluginDescription = PluginDescription,
                PluginState = Resources.ManagerStateActive,
                PoliciesEnforced = true,
                PluginEnabled = true
            };
        }

        /// <summary>
        /// Set by the first constructor or by Initialize. StopPlugin clears it, and
        /// GetSupportedTokens checks it for null.
        /// </summary>
        private ITorritixCommand TorritixCommand { get; set; }

        private ITorritixRawCommand TorritixRawCommand { get; set; }

        /// <summary>
        /// StopPlugin never clears this one, but Initialize replaces it anyway, because the command
        /// is null by then.
        /// </summary>
        private IPldmAttributeTable PldmAttributeTable { get; set; }

        /// <summary>
        /// Process the plugin's task(s).
        /// </summary>
        protected static void OnPluginProcess()
        {
        }

        /// <summary>
        /// Builds the chain raw command, then PLDM table, then command, because each stage needs
        /// the ones before it. Any early return leaves TorritixCommand as it was.
        /// </summary>
        private void Initialize()
        {
            // If even one dependency is null, all three are rebuilt, which replaces any injected
            // ones. For example, after StopPlugin the table is still set but the command is null,
            // so everything is rebuilt.
            if (this.TorritixRawCommand == null || this.TorritixCommand == null || this.PldmAttributeTable == null)
            {
                var smbiosTable = new SMBiosTable(new SMBiosReader());

                // Initialize TorritixRawCommand
                try
                {
                    this.TorritixRawCommand = new TorritixRawCommand();
                    this.TorritixRawCommand.Initialize();
                }
                catch (TorritixCommandException ex)
                {
                    this.LogHelper?.LogException(ex);
                    // A raw command that fails to initialize stops the whole chain. When
                    // TorritixCommand was null, it stays null and the plugin never becomes Active.
                    return;
                }

                // The cancellation checks between stages give up quietly. The effect is the same
                // as the early return above: no command, so no Active state.
                if (this.CancelTokenSource.IsCancellationRequested)
                {
                    return;
                }

                this.PldmAttributeTable = new PldmAttributeTable(this.TorritixRawCommand, this.LogHelper);

                try
                {
                    this.LogHelper?.LogDebug("BIOS Attributes - Initialize: Beginning PLDM table load...");
                    this.PldmAttributeTable.LoadPldmTables(true, this.CancelTokenSource.Token);
                    this.LogHelper?.LogDebug("BIOS Attributes - Initialize: Completed PLDM table load");
                }
                catch (Exception ex)
                {
                    this.LogHelper?.LogException(ex);
                    // A failed table load is logged and the tables are reset. Setup still goes on,
                    // so the command is built over the reset table rather than left null.
                    this.PldmAttributeTable.ResetPldmTables();
                }

                if (this.CancelTokenSource.IsCancellationRequested)
                {
                    return;
                }

                // Once this is assigned, InitializePlugin will mark the plugin Active, even if the
                // token refresh below fails.
                this.TorritixCommand = new TorritixCommand(
                    smbiosTable,
                    this.TorritixRawCommand,
                    this.PldmAttributeTable);

                try
                {
                    this.LogHelper?.LogDebug("BIOS Attributes - Initialize: Beginning SMBIOS token refresh...");
                    this.TorritixCommand.RefreshAttributeTokens();
                    this.LogHelper?.LogDebug("BIOS Attributes - Initialize: Completed SMBIOS token refresh");
                }
                catch (Exception ex)
                {
                    // A failed refresh is only logged. GetSupportedTokens refreshes again on every
                    // call, so tokens can still load later.
                    this.LogHelper?.LogException(ex);
                }
            }
        }

        /// <summary>
        /// Initialize the plugin (to be called anytime before multi-threading begins).
        /// </summary>
        public override void InitializePlugin()
        {
            // Holding the lock means IsReady, which takes the same lock, cannot return while
            // initialization is halfway done.
            lock (this._syncObject)
            {
                this.InvokeFunction(
                    () =>
                    {
                        this.LogHelper?.LogDebug("BIOS Attributes - InitializePlugin called!");
                        this.Initialize();

                        // Set only once the command is built, so IsReady stays false when
                        // Initialize returned early.
                        if (this.TorritixCommand != null)
                        {
                            // The state depends on the command alone, so a failed PLDM load or
                            // token refresh still counts as ready.
                            this.SetManagerState(Common.Enums.ManagerState.Active);
                        }
                    });
            }
        }

        /// <summary>
        /// Terminate the plugin and clean up any resources (to be called after multi-threading is over).
        /// </summary>
        public override void StopPlugin()
        {
            lock (this._syncObject)
            {
                this.InvokeFunction(
                    () =>
                    {
                        this.LogHelper?.LogDebug("BIOS Attributes - StopPlugin called.");

                        // Any state other than Active makes IsReady return false. The plugin
                        // therefore stops reporting ready before its dependencies are released.
                        this.SetManagerState(Common.Enums.ManagerState.Stopping);

                        // The command is dropped before its raw command is disposed, so
                        // GetSupportedTokens yields nothing rather than using a disposed object.
                        this.TorritixCommand = null;

                        this.TorritixRawCommand?.Dispose();
                        // Clearing the raw command, together with the command, makes a later
                        // InitializePlugin rebuild the whole chain.
                        this.TorritixRawCommand = null;
                    },
                    cleanupFunction: () =>
                    {
                        // When InvokeFunction runs this cleanup delegate, the state ends as
                        // Unknown rather than Stopping.
                        this.SetManagerState(Common.Enums.ManagerState.Unknown);
                    });
            }
        }
    }
}
