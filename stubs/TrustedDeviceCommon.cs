// Stand-in for the agent's plug-in framework (Torritix.TrustedDevice.Common), which is not here:
// only the types and members that the plug-in, the example and the tests use, doing the plainest work.
namespace Torritix.TrustedDevice.Common
{
    using System;
    using System.Threading;
    using Torritix.Client.Framework.Common;
    using Torritix.Client.Framework.Interfaces;
    using Torritix.TrustedDevice.Common.Enums;
    using Torritix.TrustedDevice.Common.Interfaces;

    /// <summary>
    /// A plug-in that the agent starts and stops.
    /// </summary>
    public interface ITrustedDevicePluginBase
    {
        /// <summary>
        /// Starts the plug-in.
        /// </summary>
        void InitializePlugin();

        /// <summary>
        /// Stops the plug-in.
        /// </summary>
        void StopPlugin();
    }

    /// <summary>
    /// Base of the agent's plug-ins.
    /// </summary>
    public abstract class TrustedDevicePluginBase : ITrustedDevicePluginBase
    {
        private ManagerState managerState;

        /// <summary>
        /// Initializes a new instance of the <see cref="TrustedDevicePluginBase"/> class.
        /// </summary>
        /// <param name="agent">the agent hosting the plug-in.</param>
        /// <param name="pluginGuid">the plug-in's id.</param>
        /// <param name="logHelper">the logger, or null.</param>
        /// <param name="logId">the plug-in's name in the log.</param>
        protected TrustedDevicePluginBase(IAgent agent, Guid pluginGuid, ILogHelper logHelper, string logId)
        {
            this.LogHelper = logHelper;
        }

        /// <summary>
        /// Gets or sets how the agent shows the plug-in.
        /// </summary>
        public AgentPluginInfo PluginInfo { get; protected set; }

        /// <summary>
        /// Gets or sets the logger; null when the agent gave none.
        /// </summary>
        protected ILogHelper LogHelper { get; set; }

        /// <summary>
        /// Gets the source of the token that the agent cancels to stop the plug-in's work.
        /// </summary>
        protected CancellationTokenSource CancelTokenSource { get; } = new CancellationTokenSource();

        /// <inheritdoc />
        public abstract void InitializePlugin();

        /// <inheritdoc />
        public abstract void StopPlugin();

        /// <summary>
        /// Runs a function, then its cleanup even when the function throws.
        /// </summary>
        /// <param name="function">the function.</param>
        /// <param name="cleanupFunction">the cleanup, or null.</param>
        protected void InvokeFunction(Action function, Action cleanupFunction = null)
        {
            try
            {
                function();
            }
            finally
            {
                cleanupFunction?.Invoke();
            }
        }

        /// <summary>
        /// Sets the plug-in's state.
        /// </summary>
        /// <param name="state">the new state.</param>
        protected void SetManagerState(ManagerState state)
        {
            this.managerState = state;
        }

        /// <summary>
        /// Gets the plug-in's state.
        /// </summary>
        /// <returns>the state last set.</returns>
        protected ManagerState GetManagerState()
        {
            return this.managerState;
        }

        /// <summary>
        /// Prepares the agent's exception handling for a call; the stand-in has none to prepare.
        /// </summary>
        protected void ExceptionHandlerSetup()
        {
        }

        /// <summary>
        /// Reports a failure to the logger, when there is one.
        /// </summary>
        /// <param name="message">what failed.</param>
        protected void RaiseException(string message)
        {
            this.LogHelper?.LogDebug(message);
        }

        /// <summary>
        /// Reports a failure to the logger, when there is one.
        /// </summary>
        /// <param name="exception">the failure.</param>
        protected void RaiseException(Exception exception)
        {
            this.LogHelper?.LogException(exception);
        }
    }

    /// <summary>
    /// The framework's resource strings.
    /// </summary>
    public static class Resources
    {
        /// <summary>
        /// Gets the name of the active state.
        /// </summary>
        public static string ManagerStateActive => "Active";
    }

    /// <summary>
    /// Holds one value of either of two types.
    /// </summary>
    /// <typeparam name="T1">the first type.</typeparam>
    /// <typeparam name="T2">the second type.</typeparam>
    public sealed class Variant<T1, T2>
    {
        private readonly object value;

        /// <summary>
        /// Initializes a new instance of the <see cref="Variant{T1, T2}"/> class.
        /// </summary>
        /// <param name="value">the value.</param>
        public Variant(T1 value)
        {
            this.value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Variant{T1, T2}"/> class.
        /// </summary>
        /// <param name="value">the value.</param>
        public Variant(T2 value)
        {
            this.value = value;
        }

        /// <summary>
        /// Holds a value of the first type.
        /// </summary>
        /// <param name="value">the value.</param>
        public static implicit operator Variant<T1, T2>(T1 value) => new Variant<T1, T2>(value);

        /// <summary>
        /// Holds a value of the second type.
        /// </summary>
        /// <param name="value">the value.</param>
        public static implicit operator Variant<T1, T2>(T2 value) => new Variant<T1, T2>(value);

        /// <inheritdoc />
        public override string ToString() => this.value?.ToString();
    }
}

namespace Torritix.TrustedDevice.Common.Enums
{
    /// <summary>
    /// A plug-in's state.
    /// </summary>
    public enum ManagerState
    {
        /// <summary>
        /// Not started, or stopped.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Started.
        /// </summary>
        Active,

        /// <summary>
        /// Stopping.
        /// </summary>
        Stopping
    }
}

namespace Torritix.TrustedDevice.Common.DataObjects
{
    using System;

    /// <summary>
    /// Tells the agent's exception handling and its test generator how a method fails.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public sealed class ExceptionHandlingAttribute : Attribute
    {
        /// <summary>
        /// Gets or sets a value indicating whether the agent's default handler catches the method's exceptions.
        /// </summary>
        public bool HasDefaultExceptionHandler { get; set; }

        /// <summary>
        /// Gets or sets the type of exception that the method throws.
        /// </summary>
        public Type ThrownException { get; set; }

        /// <summary>
        /// Gets or sets the type of exception that generated tests raise inside the method.
        /// </summary>
        public Type UnitTestGeneratedException { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether generated tests leave the method out.
        /// </summary>
        public bool IgnoreExceptionTesting { get; set; }
    }
}

namespace Torritix.TrustedDevice.Common.Interfaces
{
    using System;

    /// <summary>
    /// The agent's logger, handed in by the agent.
    /// </summary>
    public interface ILogHelper
    {
        /// <summary>
        /// Logs a debug message.
        /// </summary>
        /// <param name="message">the message.</param>
        void LogDebug(string message);

        /// <summary>
        /// Logs an exception.
        /// </summary>
        /// <param name="exception">the exception.</param>
        void LogException(Exception exception);

        /// <summary>
        /// Logs an exception with a message.
        /// </summary>
        /// <param name="message">the message.</param>
        /// <param name="exception">the exception.</param>
        void LogException(string message, Exception exception);
    }

    /// <summary>
    /// A plug-in that provides data to the agent.
    /// </summary>
    public interface IDataProvider
    {
        /// <summary>
        /// Gets whether the provider is ready to provide data.
        /// </summary>
        /// <returns>true when ready.</returns>
        bool IsReady();
    }

    /// <summary>
    /// The agent's WMI helper.
    /// </summary>
    public interface IWmiHelperWrapper
    {
    }
}
