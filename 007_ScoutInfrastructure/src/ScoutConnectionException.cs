/*
 * Connection-failure exception whose Message comes from a settable Description.
 */
using System;

namespace Scout.Infrastructure
{
    public class ScoutConnectionException : Exception
    {
        public string Description { get; set; }

        public override string Message
        {
            get
            {
                // Setting Description after construction changes Message; setting it to null falls
                // back to the message passed to the base constructor.
                return Description ?? base.Message;
            }
        }

        /// <summary>
        /// Defaults to true for both constructors.
        /// </summary>
        public bool NeedShowMessage { get; set; } = true;

        public ScoutConnectionException( string description ) : base( description )
        {
            Description = description;
        }

        public ScoutConnectionException( string description, Exception innerException ) : base( description, innerException )
        {
            Description = description;
        }
    }
}
