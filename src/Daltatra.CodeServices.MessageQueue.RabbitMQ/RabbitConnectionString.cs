using System;

namespace Daltatra.CodeServices.MessageQueue
{
    /// <summary>
    ///   Connection settings for RabbitMQ; by default a broker on this machine with its default account.
    /// </summary>
    public sealed class RabbitConnectionString
    {
        /// <summary>
        ///   HostName
        /// </summary>
        public String HostName { get; set; } = "localhost";

        /// <summary>
        /// Username of the authorized connected user.
        /// </summary>
        public String UserName { get; set; } = "guest";

        /// <summary>
        /// Password for the authorized user.
        /// </summary>
        public String Password { get; set; } = "guest";
    }
}
