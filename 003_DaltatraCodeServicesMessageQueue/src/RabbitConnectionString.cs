using System;

namespace Daltatra.CodeServices.MessageQueue
{
    /// <summary>
    ///   Connection settings for RabbitMQ.
    /// </summary>
    public sealed class RabbitConnectionString
    {
        /// <summary>
        ///   HostName
        /// </summary>
        public String HostName { get; set; }

        /// <summary>
        /// Username of the authorized connected user.
        /// </summary>
        public String UserName { get; set; }

        /// <summary>
        /// Password for the authorized user.
        /// </summary>
        public String Password { get; set; }
    }
}
