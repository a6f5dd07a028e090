using System;
using System.Collections;

namespace AANetLib
{
	/// <summary>
	/// The body formats a MailMessage can carry.
	/// </summary>
	public enum MessageType
	{
		Plain
	}

	/// <summary>
	/// An e-mail to be sent by Smtp.SendEmail.
	/// </summary>
	public class MailMessage
	{
		public string EmailFrom;
		public ArrayList EmailTo = new ArrayList();
		public MessageType EmailMessageType;
		public string EmailSubject;
		public string EmailMessage;

		public void AddEmailTo(string Address)
		{
			EmailTo.Add(Address);
		}
	}
}
