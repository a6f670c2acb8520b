/*
 * Decodes user action records, collections of them and action queries from a
 * DeserializationStream. Each explicit Read wraps a private decoder in ReadNullableClass, and the
 * decoders read fixed-order fields that carry no version marker.
 */
using Scout.Infrastructure.Serialization;

namespace Scout.Plugins.Core.UserActions.Serialization
{
	/// <summary>
	/// Класс для десериализации информации о действии пользователя.
	/// </summary>
	public class UserActionReader :
		ICustomReader<UserActionDto>,
		ICustomReader<UserActionDtoCollection>,
		ICustomReader<UserActionRequest>
	{
		#region ICustomReader<UserActionDto> Members

		UserActionDto ICustomReader<UserActionDto>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadUserActionDto);
		}

		UserActionDtoCollection ICustomReader<UserActionDtoCollection>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadUserActionDtoCollection);
		}

		UserActionRequest ICustomReader<UserActionRequest>.Read(DeserializationStream stream)
		{
			return stream.ReadNullableClass(ReadUserActionRequest);
		}
		#endregion

		/// <summary>
		/// Fields are read strictly in this order: four Int32 values, the client version string,
		/// the timestamp, three strings, then the result code; any change here shifts every later
		/// field.
		/// </summary>
		private static UserActionDto ReadUserActionDto(DeserializationStream stream)
		{
			var userActionId = stream.ReadInt32();
			var accountId = stream.ReadInt32();
			var actionType = stream.ReadInt32();
			var clientType = stream.ReadInt32();
			var clientVersion = stream.ReadString();
			var timeStampUtc = stream.ReadDateTime();
			var target = stream.ReadString();
			var name = stream.ReadString();
			var description = stream.ReadString();
			var result = stream.ReadInt32();

			var history = new UserActionDto
			{
				UserActionId = userActionId,
				AccountId = accountId,
				ActionType = actionType,
				ClientType = clientType,
				ClientVersion = clientVersion,
				TimeStampUtc = timeStampUtc,
				Target = target,
				ActionName = name,
				ActionDescription = description,
				ActionResult = result
			};

			return history;

		}

		/// <summary>
		/// Array elements are decoded by ReadUserActionDto directly, without the per-object
		/// nullable wrapper that the top-level Read adds.
		/// </summary>
		private UserActionDtoCollection ReadUserActionDtoCollection(DeserializationStream stream)
		{
			var collection = new UserActionDtoCollection
				{
					UserActions = stream.ReadNullableArray(ReadUserActionDto)
				};

			return collection;
		}

		private static UserActionRequest ReadUserActionRequest(DeserializationStream stream)
		{
			// Object initializer assignments run in the order written, so AccountId, BeginDateTime
			// and EndDateTime are read from the stream in that sequence.
			var request = new UserActionRequest
				{
					AccountId = stream.ReadInt32(),
					BeginDateTime = stream.ReadDateTime(),
					EndDateTime = stream.ReadDateTime()
				};

			return request;
		}
	}
}
