/*
 * Serializes user-action records, their collections and query requests to a SerializationStream.
 * Each public Write overload passes its object to WriteNullableClass along with a private static
 * body writer, and the stream invokes that writer to emit the fields.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.UserActions.Serialization
{
	public class UserActionWriter :
		ICustomWriter<UserActionDto>,
		ICustomWriter<UserActionDtoCollection>,
		ICustomWriter<UserActionRequest>
	{
		public void Write(SerializationStream stream, UserActionDto data)
		{
			stream.WriteNullableClass(data, WriteUserActionDto);
		}

		public void Write(SerializationStream stream, UserActionDtoCollection data)
		{
			stream.WriteNullableClass(data, WriteUserActionDtoCollection);
		}

		public void Write(SerializationStream stream, UserActionRequest data)
		{
			stream.WriteNullableClass(data, WriteUserActionRequest);
		}

		/// <summary>
		/// Writes the fields one after another in this fixed order, and that order is the
		/// serialized layout: reordering, adding or removing a line changes what is written.
		/// </summary>
		private static void WriteUserActionDto(SerializationStream stream, UserActionDto data)
		{
			stream.Write(data.UserActionId);
			stream.Write(data.AccountId);
			stream.Write(data.ActionType);
		    stream.Write(data.ClientType);
		    stream.Write(data.ClientVersion);
		    stream.Write(data.TimeStampUtc);
		    stream.Write(data.Target);
		    stream.Write(data.ActionName);
		    stream.Write(data.ActionDescription);
		    stream.Write(data.ActionResult);
		}

		private static void WriteUserActionDtoCollection(SerializationStream stream, UserActionDtoCollection data)
		{
			// Reuses WriteUserActionDto as the per-element writer, so every array element is laid
			// out exactly as a single UserActionDto.
			stream.WriteNullableArray(data.UserActions, WriteUserActionDto);
		}

		private static void WriteUserActionRequest(SerializationStream stream, UserActionRequest data)
		{
			// Writes the account id, then the range start, then the range end.
			stream.Write(data.AccountId);
			stream.Write(data.BeginDateTime);
			stream.Write(data.EndDateTime);
		}
	}
}
