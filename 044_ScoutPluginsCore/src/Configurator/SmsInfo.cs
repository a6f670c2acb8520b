/*
 * Collects answer texts alongside a fixed SmsQuantity; Answers starts empty and AddAnswer appends
 * in call order.
 */
using System.Collections.Generic;

namespace Scout.Plugins.Core.Configurator
{
	public class SmsInfo
	{
		public byte SmsQuantity { get; }

		public List<string> Answers { get; }

		public SmsInfo(byte smsQuantity)
		{
			SmsQuantity = smsQuantity;
			Answers = new List<string>();
		}

		public void AddAnswer(string text)
		{
			Answers.Add(text);
		}
	}
}
