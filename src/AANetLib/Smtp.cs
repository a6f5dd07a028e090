using System;
using System.Net;
using System.Net.Mail;

namespace AANetLib
{
	/// <summary>
	/// Sends a MailMessage through the SMTP server on port 25 of SmtpServer, logging in when
	/// SmtpUser is set. SendEmail throws when the message can't be sent.
	/// </summary>
	public class Smtp
	{
		public string SmtpServer;
		public string SmtpUser;
		public string SmtpPassword;

		public void SendEmail(MailMessage Message)
		{
			System.Net.Mail.MailMessage Mail = new System.Net.Mail.MailMessage();
			Mail.From = new MailAddress(Message.EmailFrom);
			foreach (string Address in Message.EmailTo)
			{
				Mail.To.Add(Address);
			}
			Mail.Subject = Message.EmailSubject;
			Mail.Body = Message.EmailMessage;
			SmtpClient Client = new SmtpClient(SmtpServer, 25);
			if (SmtpUser != null && SmtpUser != "")
			{
				Client.Credentials = new NetworkCredential(SmtpUser, SmtpPassword);
			}
			Client.Send(Mail);
			Mail.Dispose();
		}
	}
}
