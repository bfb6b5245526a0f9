/*
 * Holds the text of a meeting request and the region controls that show it. SetMeetingInfo copies
 * the sender, sent time, subject and HTML body from the MeetingItem, and the attendees, location
 * and times from its associated appointment. Dispose only clears the references.
 */
using System;
using System.Windows.Forms;
using Microsoft.Office.Interop.Outlook;

namespace OutlookEnhanceAddin
{
	// the fields of the message shown in the region, and the region's controls that show them
	public class MessageInfo : IDisposable
	{
		public string From, Date, Required, Optional, Location, Subject, StartTime, EndTime, HTML, FromEmail, Name;

		public TextBox editFrom, editTo, editCC, editBCC, editSent, editRequired, editOptional, editLocation, editSubject, editStartTime, editEndTime;
		public Label lblSubject;
		public Button btnAttachments;
		public WebBrowser webBrowser;

		public void SetMeetingInfo(MeetingItem meeting)
		{
			// Passing false means the appointment is not added to the calendar if it is not
			// already there.
			AppointmentItem appointment = meeting.GetAssociatedAppointment(false);

			From = meeting.SenderName;
			FromEmail = meeting.SenderEmailAddress;
			Name = meeting.SenderName;
			// "f" formats with the current culture's long date and short time pattern; StartTime
			// and EndTime use the same format.
			Date = meeting.SentOn.ToString("f");
			Subject = meeting.Subject;
			HTML = meeting.HTMLBody;
			Required = appointment.RequiredAttendees;
			Optional = appointment.OptionalAttendees;
			Location = appointment.Location;
			StartTime = appointment.Start.ToString("f");
			EndTime = appointment.End.ToString("f");
		}

		// the controls belong to the region, which disposes of them
		public void Dispose()
		{
			editFrom = editTo = editCC = editBCC = editSent = editRequired = editOptional = editLocation = editSubject = editStartTime = editEndTime = null;
			lblSubject = null;
			btnAttachments = null;
			webBrowser = null;
		}
	}
}
