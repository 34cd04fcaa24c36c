namespace BelneVel.OnlineServicesFacade
{
    using System;
    using System.ServiceModel;

    /// <summary>
    /// Settings for the online service facade proxies.
    /// </summary>
    public class ProxySettings
    {
        /// <summary>
        /// Gets or sets the open timeout.
        /// </summary>
        public TimeSpan OpenTimeout { get; set; }

        /// <summary>
        /// Gets or sets the receive timeout.
        /// </summary>
        public TimeSpan ReceiveTimeout { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether reliable session enabled.
        /// </summary>
        public bool ReliableSessionEnabled { get; set; }

        /// <summary>
        /// Gets or sets the send timeout.
        /// </summary>
        public TimeSpan SendTimeout { get; set; }

        /// <summary>
        /// Gets or sets the close timeout.
        /// </summary>
        public TimeSpan CloseTimeout { get; set; }

        /// <summary>
        /// Gets or sets the transfer mode.
        /// </summary>
        public TransferMode TransferMode { get; set; }

        /// <summary>
        /// Gets or sets the inactivity timeout.
        /// </summary>
        public TimeSpan InactivityTimeout { get; set; }

        /// <summary>
        /// Gets default proxy settings.
        /// </summary>
        /// <returns>Returns the default proxy settings.</returns>
        public static ProxySettings Default()
        {
            // Short limits for open and close and long ones for send and receive let slow
            // transfers finish while an unreachable device fails quickly.
            return new ProxySettings
            {
                OpenTimeout = TimeSpan.FromSeconds(10),
                CloseTimeout = TimeSpan.FromSeconds(10),
                SendTimeout = TimeSpan.FromMinutes(10),
                ReceiveTimeout = TimeSpan.FromMinutes(10),
                InactivityTimeout = TimeSpan.FromMinutes(10),
                TransferMode = TransferMode.Buffered,
                ReliableSessionEnabled = true
            };
        }

        /// <summary>
        /// Gets the default proxy settings configured for streamed transfer without a reliable session.
        /// </summary>
        /// <returns>Returns the streaming proxy settings.</returns>
        public static ProxySettings ForStreaming()
        {
            var settings = Default();
            // Reliable sessions are switched off for streaming because streamed transfer does not
            // run over them in WCF.
            settings.ReliableSessionEnabled = false;
            settings.TransferMode = TransferMode.Streamed;

            return settings;
        }
    }
}
