/*
 * Converts UnitProfileData to and from JSON with Newtonsoft.Json, and reports any failure as a
 * SerializationException that keeps the original message and exception.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.Serialization;

namespace Scout.Platform.Domain.Units.UnitProfiles.Data
{
	public sealed class UnitProfileDataSerializer
	{
		public string SerializeData(UnitProfileData profileData)
		{
			try
			{
				return JsonConvert.SerializeObject(profileData);
			}
			catch (Exception exception)
			{
				throw new SerializationException(exception.Message, exception);
			}
		}

		public UnitProfileData DeserializeData(string profileDataText)
		{
			// Null or empty text counts as no data and returns null without parsing.
			if (string.IsNullOrEmpty(profileDataText))
			{
				return null;
			}
			try
			{
				return JsonConvert.DeserializeObject<UnitProfileData>(profileDataText);
			}
			catch (Exception exception)
			{
				throw new SerializationException(exception.Message, exception);
			}
		}
	}
}
