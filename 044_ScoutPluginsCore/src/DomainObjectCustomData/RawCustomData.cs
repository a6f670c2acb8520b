/*
 * Keeps custom data as an uninterpreted byte array.
 */
namespace Scout.Plugins.Core.DomainObjectCustomData
{
    public class RawCustomData : ICustomData
    {
        /// <summary>
        /// The clone gets the same array reference, so a change to its bytes also shows in the
        /// source instance.
        /// </summary>
        public ICustomData Clone()
        {
            return new RawCustomData
            {
                Data = Data,
            };
        }

        public byte[] Data { get; set; }
    }
}
