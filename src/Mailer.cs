using System;
using System.Net.Mail;
using UnityEngine;

/// <summary>
/// Sends the players' notes by SMTP to the config's mail address, through its smtpHost and
/// smtpPort.
/// </summary>
public static class Mailer
{
	public static bool SendMessage(string subject, string body)
	{
		try
		{
			SmtpClient client = new SmtpClient(ClientSQL.GetConfigParam("smtpHost"), int.Parse(ClientSQL.GetConfigParam("smtpPort")));
			client.Timeout = 10000;
			string mail = ClientSQL.GetConfigParam("mail");
			client.Send(mail, mail, subject, body);
			return true;
		}
		catch (Exception e)
		{
			Debug.Log("Can't send the note: " + e.Message);
			return false;
		}
	}
}
