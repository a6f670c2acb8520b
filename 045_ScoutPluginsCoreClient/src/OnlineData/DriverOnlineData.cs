/*
 * A mutable record of a driver's online state: a correctness flag, the parts of a name, a token
 * and an optional token system id.
 */
using System;


namespace  Scout.Plugins.Core.Client.OnlineData
{
    public class DriverOnlineData
    {
        public bool IsDriverCorrect { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string PatronimicName { get; set; }
        public string Token { get; set; }
        public Guid? TokenSystemId { get; set; }
    }
}
