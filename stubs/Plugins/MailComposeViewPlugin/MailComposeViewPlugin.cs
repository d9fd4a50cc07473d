// Stands in for the mail composer plug-in's MailComposeViewPlugin: no mail account here, so mail cannot be sent.
using System;

public enum MailComposeResult
{
	Cancelled,
}

public class MailComposeViewPlugin
{
	private static readonly MailComposeViewPlugin s_instance = new MailComposeViewPlugin();

	public static MailComposeViewPlugin Instance
	{
		get { return s_instance; }
	}

	public bool CanSendMail()
	{
		return false;
	}

	/// <summary>送れないので、取り消されたものとして返す</summary>
	public void Show(string to, string subject, string body, bool needsToReceiveCompletion, string[] attachFilePaths, Action<MailComposeResult> onComplete)
	{
		onComplete(MailComposeResult.Cancelled);
	}
}
