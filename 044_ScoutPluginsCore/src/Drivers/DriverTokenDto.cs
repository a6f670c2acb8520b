/*
 * Describes one driver token by id, data string and token system Guid. Clone copies all three
 * values into a new instance.
 */
using System;

namespace Scout.Plugins.Core.Drivers
{
    public class DriverTokenDto
    {
        public int Id { get; set; }
        public string Data { get; set; }
        public Guid TokenSystemId { get; set; }
        public DriverTokenDto Clone()
        {
            return new DriverTokenDto() {Data = Data, Id = Id, TokenSystemId = TokenSystemId};
        }
    }
}
