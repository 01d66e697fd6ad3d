/*
 * Drives the feedback form that opens from the pause menu. OpenForm starts the tutorial level
 * under a test profile, closes the tutorial and opens the form. One test points the SMTP settings
 * at a local one-message listener, then checks the received mail and the thank-you text. Another
 * points them at a port with nothing listening, so mailing fails and the note is written to
 * feedback.txt. The third checks that a wrong activation code is refused and that sending stays
 * blocked until the info box is dismissed.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

public class FeedbackTests
{
	/// <summary>A one-message SMTP listener on this machine; what it received lands in mail.</summary>
	class SmtpListener
	{
		/// <summary>
		/// Port 0 lets the system pick a free port, and the port property reads the chosen one back
		/// after Start.
		/// </summary>
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		public string mail = string.Empty;
		public Thread thread;

		public int port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

		public SmtpListener()
		{
			// The listener starts before the thread so the port is known and a connection can
			// queue before Serve reaches AcceptTcpClient.
			listener.Start();
			thread = new Thread(Serve);
			thread.IsBackground = true;
			thread.Start();
		}

		/// <summary>
		/// Serves exactly one client. Every command gets 250 except DATA, whose lines up to a lone
		/// "." are stored in mail, and QUIT, which ends the session.
		/// </summary>
		void Serve()
		{
			using (TcpClient client = listener.AcceptTcpClient())
			using (StreamReader reader = new StreamReader(client.GetStream()))
			using (StreamWriter writer = new StreamWriter(client.GetStream()))
			{
				writer.AutoFlush = true;
				// The greeting is written first because an SMTP client waits for a 220 before
				// sending anything.
				writer.Write("220 localhost\r\n");
				string line;
				while ((line = reader.ReadLine()) != null)
				{
					string command = line.ToUpperInvariant();
					if (command.StartsWith("DATA"))
					{
						writer.Write("354 go on\r\n");
						StringBuilder data = new StringBuilder();
						// The null check ends the loop if the client disconnects in the middle of
						// the data.
						while ((line = reader.ReadLine()) != "." && line != null)
							data.AppendLine(line);
						// This field is written on the background thread; the test reads it only
						// after Join has returned true.
						mail = data.ToString();
						writer.Write("250 ok\r\n");
					}
					else if (command.StartsWith("QUIT"))
					{
						writer.Write("221 bye\r\n");
						break;
					}
					else
						writer.Write("250 ok\r\n");
				}
			}
			listener.Stop();
		}
	}

	static void OpenForm()
	{
		Play.Start("Level0", "Alice");
		Play.Click("menuClose");
		Play.Press("Menu");
		Play.Click("menuFeedback");
	}

	[Fact]
	public void NoteIsMailedToTheConfiguredAddress()
	{
		SmtpListener smtp = new SmtpListener();
		OpenForm();
		ClientSQL.SetConfigParam("smtpHost", "127.0.0.1");
		ClientSQL.SetConfigParam("smtpPort", smtp.port.ToString());
		Play.Type("TextArea", "The goblin is stuck");
		Play.Click("feedbackSend");
		// Join returns true only once Serve has finished, which happens after QUIT or a
		// disconnect; it waits at most 10 seconds.
		Assert.True(smtp.thread.Join(10000));
		Assert.Contains("The goblin is stuck", smtp.mail);
		Assert.Contains("Alice game version 1", smtp.mail);
		Assert.Contains("To: feedback@localhost", smtp.mail);
		Assert.True(Play.Shows("The message was sent. Thank you for your feedback!"));
		Assert.False(Play.Shows("TextArea"));
		Assert.False(File.Exists("feedback.txt"));
		// Puts the host back to localhost so that later tests do not keep pointing at the listener
		// address.
		ClientSQL.SetConfigParam("smtpHost", "localhost");
		Play.NoErrors();
	}

	[Fact]
	public void NoteIsSavedWhenMailingFails()
	{
		OpenForm();
		// A port is reserved and released again, so connecting to it finds no listener and mailing
		// fails.
		TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
		closed.Start();
		int port = ((IPEndPoint)closed.LocalEndpoint).Port;
		closed.Stop();
		ClientSQL.SetConfigParam("smtpPort", port.ToString());

		// An empty note is not sent at once; cancelling the confirmation returns to the form.
		Play.Click("feedbackSend");
		Assert.True(Play.Shows("Send an empty message? Write the developers a line or two!"));
		Play.Click("confirmCancel");

		Play.Type("TextArea", "Saved note");
		Play.Click("feedbackSend");
		Assert.True(Play.Shows("The note was added to the file feedback.txt"));
		string saved = File.ReadAllText("feedback.txt");
		Assert.Contains("feedback@localhost", saved);
		Assert.Contains("Saved note", saved);
		Assert.Contains("Tutorial", saved);
		Play.NoErrors();
	}

	[Fact]
	public void WrongCodeIsRefused()
	{
		OpenForm();
		Play.Type("TextArea", "CODE-1234");
		Play.Click("feedbackActivate");
		Assert.True(Play.Shows("Activation failed! Wrong code or e-mail!"));
		// The send button is disabled while the failure box is open and becomes usable again once
		// it is dismissed.
		Assert.False(Play.Find("feedbackSend").enabled);
		Play.Click("infoOk");
		Assert.True(Play.Find("feedbackSend").enabled);
		// The same code is refused when passed straight to the award check with another address,
		// which gives null.
		Assert.Null(Awards.InputCode("CODE-1234", "backer@localhost"));
		Play.NoErrors();
	}
}
