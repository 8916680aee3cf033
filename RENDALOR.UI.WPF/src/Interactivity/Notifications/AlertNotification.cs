/*
 * Wraps an Alert as a user notification, taking its title and message from the alert and using the
 * alert itself as content. The title/message and exception constructors build an Alert with topic
 * Unknown and a level cast from -1. Copying puts the alert's markdown text on the clipboard.
 */
using System;
using RENDALOR.Alerts;
using RENDALOR.UI.Interactivity;
using RENDALOR.UI.ViewModels;
using RENDALOR.UI.Composition;
using RENDALOR.UI.ShellModels;

namespace RENDALOR.UI.WPF.Interactivity.Notifications;

public class AlertNotification : UserNotification, IRegionManagerAware, IUserNotification, IAlertNotification
{
	public AlertNotification(Alert alert)
	{
		_alert = alert;
	}

	public AlertNotification(string title, string message) : this(new Alert(RENDALOR.Resources.AlertTopics.Unknown, (AlertLevel)(-1), title, message, null, null))
	{
	}

	public AlertNotification(Exception exception) : this(new Alert(RENDALOR.Resources.AlertTopics.Unknown, (AlertLevel)(-1), "", "An error occured:", exception, null))
	{
	}
	
	public Alert Alert
	{
		get => _alert; 
		private set
		{
			// Setting an equal alert does nothing; otherwise every property derived from the alert
			// raises a change notification. Constructors write the field directly, so no events
			// fire during construction.
			if (Equals(_alert, value)) return;
			
			_alert = value;
			OnPropertyChanged(nameof(Title));
			OnPropertyChanged(nameof(Message));
			OnPropertyChanged(nameof(Content));
			OnPropertyChanged(nameof(Alert));
		}
	}

	public override string Title => Alert?.Title;

	public override string Message => Alert?.Message;

	public override object Content => Alert;

	public override void CopyToClipboard()
	{
		// Puts the alert's markdown text on the clipboard through the Windows Forms clipboard API.
		System.Windows.Forms.Clipboard.SetText(Alert.ToMarkDown());
	}
	private Alert _alert;
}
