/*
 * Mails a purchase notice over SMTP on port 587 with SSL. The subject names the bought product,
 * and the body lists the app name, version, device language and platform.
 */
using UnityEngine;
using System;
using System.Net.Mail;
using System.Net;

public class SendEmail : MonoBehaviour
{

	private string mailFrom = "feedback@mail.feedback.example";
	private string mailFromPassword = "[Password to mailFrom]";
	private string mailTo = "owner@mail.feedback.example";

	public void SendIAPNotification(string product)
	{
		const string subject = "Request Email";
		
		string body = "Hi\n"
			+ "There is an IAP Purchase on your application!\n\n"
			+ "User Data:\n"
			+ "----------------------------------------------------------\n"
			+ "Application: " + Application.productName + "\n"
			+ "Build Version: " + Application.version + "\n"
			+ "Device Language: " + Application.systemLanguage + "\n"
			+ "Platform: " + Application.platform + "\n"
			+ "----------------------------------------------------------\n";
		
		MailMessage mail = new MailMessage();
		mail.From = new MailAddress(mailFrom);
		mail.To.Add(mailTo);
		mail.Subject = Application.productName + " IAP Purchase: " + product;
		mail.Body = body;
		
		SmtpClient smtpServer = new SmtpClient("mail.feedback.example");
		smtpServer.Port = 587;
		smtpServer.Credentials = new NetworkCredential(mailFrom, mailFromPassword);
		smtpServer.EnableSsl = true;
		// The call returns before delivery completes. The subject constant travels only as the
		// user token, not as the mail's subject.
		smtpServer.SendAsync(mail, subject);
	}
}
