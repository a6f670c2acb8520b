/*
 * States of a retranslation repeat task as bytes, with Unknown at zero.
 */
namespace Scout.Plugins.Core.Retranslations
{
	public enum RetranslationRepeatTaskStatus : byte
	{
		Unknown,
		New,
		Sending,
		Paused,
		Finished,
		Error,
		Deleted
	}
}
