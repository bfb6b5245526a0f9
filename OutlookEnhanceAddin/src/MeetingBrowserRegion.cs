/*
 * Shows an Outlook meeting in read-only header boxes above a WebBrowser that renders the message
 * HTML. When the region is showing, a fresh MessageInfo is built from the meeting and kept in the
 * static ThisAddIn.mi, along with references to this region's boxes and browser. The HTML is
 * passed through General.Sanitize when General.IsExternalContentBlocked returns nonzero. Once the
 * document finishes loading, the attachments button is hidden if there are no attachments,
 * resizing is hooked up and run once, and focus moves to the browser. Link clicks in the browser
 * are cancelled, and http, https and mailto links are handed to the shell.
 */
using System;
using System.Windows;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Diagnostics;

using Microsoft.Office.Tools.Outlook;
using Microsoft.Office.Interop.Outlook;


namespace OutlookEnhanceAddin
{
    [System.ComponentModel.ToolboxItemAttribute(false)]
    partial class MeetingBrowserRegion : Microsoft.Office.Tools.Outlook.FormRegionBase
    {
        /// <summary>
        /// Sizes the region to the active inspector, fills localized labels and the boxes from a
        /// new MessageInfo, then loads the HTML. The browser event handlers are attached here, so
        /// layout and link handling begin only after this runs.
        /// </summary>
        private void MeetingBrowserRegion_FormRegionShowing(object sender, System.EventArgs e)
        {
            try
            {
                //The width and height of the region in the meeting window
                this.Width = (int)ThisAddIn.olApp.ActiveInspector().Width;
                // Leaves room below the header rows. For example, with an inspector 800 tall and
                // editEndTime.Bottom at 224 (206 + 18), the height is 800 - 224 - 10 = 566.
                this.Height = ThisAddIn.olApp.ActiveInspector().Height - this.editEndTime.Bottom - 10;

                // Publishes the browser through a static field so code outside this class can
                // reach it.
                ThisAddIn.wb = this.webBrowser1;


                // The localized string's " %1" placeholder becomes a colon, so a string such as
                // "From %1" is shown as "From: ".
                this.lblFrom.Text = (string)ThisAddIn.myStrings("MSG_FIELDS_FROM").Replace(" %1", ": ");
                // Right already reflects the width set above, so a region whose Right is 900 gets
                // boxes 820 wide.
                this.editFrom.Width = this.Right - 80;

                this.lblSent.Text = (string)ThisAddIn.myStrings("MSG_FIELDS_DATE").Replace(" %1", ": ");
                this.editSent.Width = this.Right - 80;

                // lblRequired gets no localized text and keeps its designer text.
                this.editRequired.Width = this.Right - 80;

                this.lblOptional.Text = (string)ThisAddIn.myStrings("MSG_FIELDS_OPTIONAL").Replace(" %1", ": ");
                this.editOptional.Width = this.Right - 80;

                this.lblLocation.Text = (string)ThisAddIn.myStrings("MSG_FIELDS_LOCATION").Replace(" %1", ": ");
                this.editLocation.Width = this.Right - 80;

                this.lblSubject.Text = (string)ThisAddIn.myStrings("MSG_FIELDS_SUBJECT").Replace(" %1", ": ");
                this.editSubject.Width = this.Right - 80;

                this.lblStartTime.Text = (string)ThisAddIn.myStrings("MSG_FIELDS_START_TIME").Replace(" %1", ": ");
                this.editStartTime.Width = this.Right - 80;

                this.lblEndTime.Text = (string)ThisAddIn.myStrings("MSG_FIELDS_END_TIME").Replace(" %1", ": ");
                this.editEndTime.Width = this.Right - 80;

                this.btnAttachments.Text = (string)ThisAddIn.myStrings("Key03_Name");

                this.webBrowser1.Navigating += new WebBrowserNavigatingEventHandler(this.webBrowser1_Navigating);
                this.webBrowser1.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(webBrowser1_DocumentCompleted);
                webBrowser1.GotFocus += new EventHandler(webBrowser1_GotFocus);

                // ThisAddIn.mi is a single shared slot, so the previous region's MessageInfo is
                // disposed before it is replaced.
                if (ThisAddIn.mi != null)
                {
                    ThisAddIn.mi.Dispose();
                    ThisAddIn.mi = null;
                }

                ThisAddIn.mi = new MessageInfo();

                // The cast throws if the item is not a MeetingItem, and the catch below logs it,
                // leaving the region only partly filled.
                ThisAddIn.mi.SetMeetingInfo((MeetingItem)this.OutlookItem);

                if (ThisAddIn.mi != null)
                {
                    editFrom.Text = ThisAddIn.mi.From;
                    // Each address box gets its own strip, and cms_ItemClicked works out which box
                    // was used from ActiveControl.
                    editFrom.ContextMenuStrip = this.GetCustomMenuStrip();
                    ThisAddIn.mi.editFrom = editFrom;

                    editSent.Text = ThisAddIn.mi.Date;
                    ThisAddIn.mi.editSent = editSent;

                    editRequired.Text = ThisAddIn.mi.Required;
                    editRequired.ContextMenuStrip = this.GetCustomMenuStrip();
                    ThisAddIn.mi.editRequired = editRequired;

                    editOptional.Text = ThisAddIn.mi.Optional;
                    editOptional.ContextMenuStrip = this.GetCustomMenuStrip();
                    ThisAddIn.mi.editOptional = editOptional;

                    editLocation.Text = ThisAddIn.mi.Location;
                    ThisAddIn.mi.editLocation = editLocation;

                    ThisAddIn.mi.lblSubject = lblSubject;
                    editSubject.Text = ThisAddIn.mi.Subject;
                    ThisAddIn.mi.editSubject = editSubject;

                    editStartTime.Text = ThisAddIn.mi.StartTime;
                    ThisAddIn.mi.editStartTime = editStartTime;

                    editEndTime.Text = ThisAddIn.mi.EndTime;
                    ThisAddIn.mi.editEndTime = editEndTime;

                    // Need a reference to this so size of region window is correct
                    // in case there are no attachments in read mode
                    ThisAddIn.mi.btnAttachments = btnAttachments;

                    // A nonzero result selects the sanitized HTML. A zero result loads the message
                    // HTML unchanged.
                    if (General.IsExternalContentBlocked() != 0)
                    {
                        webBrowser1.DocumentText = General.Sanitize(ThisAddIn.mi.HTML);
                    }
                    else
                    {
                        webBrowser1.DocumentText = ThisAddIn.mi.HTML;
                    }

                    ThisAddIn.mi.webBrowser = webBrowser1;
                }
            }
            catch (Exception ex)
            {
                // Any failure above is only logged, so the region may still appear with some
                // fields empty.
                MyDebug.Exception(ex);
            }
        }


        /// <summary>
        /// Disposes the child controls and then the region itself when the form region closes.
        /// </summary>
        private void MeetingBrowserRegion_FormRegionClosed(object sender, System.EventArgs e)
        {
            try
            {
                System.Windows.Forms.Control.ControlCollection controls = this.Controls;
                foreach (Control control in controls)
                {
                    control.Dispose();
                }
                controls = null;
                // The second collection reclaims objects whose finalizers ran during
                // WaitForPendingFinalizers.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                this.Dispose();
                this.DestroyHandle();
            }
            catch (Exception ex)
            {
                StackTrace trace = new StackTrace(new StackFrame(true));
                StackFrame frame = trace.GetFrame(0);
                MyDebug.Exception(ex);
            }
        }

        /// <summary>
        /// Returns the space-delimited word around the caret. With "alice bob" and the caret at 7,
        /// end is -1 and becomes 9, start becomes 5, and Substring(5, 4) trims to "bob". With the
        /// caret at 2, the result is "alice". With the caret at the end of the text, it returns "".
        /// </summary>
        private string GetCurrentWord(System.Windows.Forms.TextBox edit)
        {
            int start = edit.SelectionStart, end;
            end = start;
            end = edit.Text.ToString().IndexOf(" ", end);
            if (end < 0)
                end = edit.Text.Length;

            if (start == edit.Text.Length)
                return "";
            //find the start of the current word
            start = edit.Text.LastIndexOf(" ", start);
            if (start < 0)
                start = 0;

            return edit.Text.Substring(start, end - start).Trim();

        }

        /// <summary>
        /// The handler matches items by their localized text, so the item text and the comparisons
        /// in cms_ItemClicked must use the same keys.
        /// </summary>
        private ContextMenuStrip GetCustomMenuStrip()
        {
            ContextMenuStrip cms = new ContextMenuStrip();

            cms.Items.Add(ThisAddIn.myStrings("ADDIN_MENU_SEND_MAIL"));
            cms.Items.Add(ThisAddIn.myStrings("ADDIN_MENU_ADD_CONTACT"));
            cms.Items.Add(ThisAddIn.myStrings("ADDIN_MENU_COPY"));

            cms.ItemClicked += new ToolStripItemClickedEventHandler(cms_ItemClicked);

            return cms;
        }


        /// <summary>
        /// Acts on the box that has focus, not on the word under the caret. Only a control whose
        /// exact type is TextBox is handled.
        /// </summary>
        void cms_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            // Get the clicked item
            ToolStripItem tsi = e.ClickedItem;
            // GEt the active control
            Control CurrentActiveControl = this.ActiveControl;


            string strControlWithCurrentFocus;
            if (CurrentActiveControl.GetType().Equals(typeof(TextBox)))
            {
                strControlWithCurrentFocus = ((TextBox)CurrentActiveControl).Text;

                if (tsi.Text == ThisAddIn.myStrings("ADDIN_MENU_SEND_MAIL"))
                {
                    MailItem mail = ThisAddIn.olApp.CreateItem(OlItemType.olMailItem);
                    // For the From box, the address comes from MessageInfo.FromEmail instead of
                    // the displayed text. The other boxes pass their whole text.
                    mail.To = CurrentActiveControl == editFrom ? ThisAddIn.mi.FromEmail : strControlWithCurrentFocus;
                    mail.Display(System.Reflection.Missing.Value);
                }
                else if (tsi.Text == ThisAddIn.myStrings("ADDIN_MENU_ADD_CONTACT"))
                {
                    ContactItem Contact = ThisAddIn.olApp.CreateItem(OlItemType.olContactItem);
                    Contact.Email1Address = CurrentActiveControl == editFrom ? ThisAddIn.mi.FromEmail : strControlWithCurrentFocus;
                    // The From box uses MessageInfo.Name as the contact name, and the other boxes
                    // reuse their text.
                    Contact.FullName = CurrentActiveControl == editFrom ? ThisAddIn.mi.Name : strControlWithCurrentFocus;
                    Contact.Display(System.Reflection.Missing.Value);
                }
                else if (tsi.Text == ThisAddIn.myStrings("ADDIN_MENU_COPY"))
                {
                    // Copies the entire text of the focused box.
                    System.Windows.Forms.Clipboard.SetText(strControlWithCurrentFocus);
                }

            }
        }

        /// <summary>
        /// Sizes the browser below the lowest visible header control. For example, with an
        /// inspector 800 tall and the button visible at Bottom 152, the height is 800 - 152 - 150 =
        /// 498. With the button hidden and editEndTime.Bottom at 224, it is 426.
        /// </summary>
        private void Form_Resize(object Sender, System.EventArgs e)
        {
            webBrowser1.Width = (int)ThisAddIn.olApp.ActiveInspector().Width - 20;

            if (btnAttachments.Visible)
                webBrowser1.Height = ThisAddIn.olApp.ActiveInspector().Height - btnAttachments.Bottom - 150;
            else
                if (editEndTime == null)
                    webBrowser1.Height = (int)(ThisAddIn.olApp.ActiveInspector().Height - editSubject.Bottom - 150);
                else
                    webBrowser1.Height = (int)(ThisAddIn.olApp.ActiveInspector().Height - editEndTime.Bottom - 150);

            AdjustTextBoxWidth(editFrom);
            // This region never assigns these three boxes on MessageInfo, and AdjustTextBoxWidth
            // skips any that are null.
            AdjustTextBoxWidth(ThisAddIn.mi.editTo);
            AdjustTextBoxWidth(ThisAddIn.mi.editCC);
            AdjustTextBoxWidth(ThisAddIn.mi.editBCC);
            AdjustTextBoxWidth(editSent);
            AdjustTextBoxWidth(editSubject);
            AdjustTextBoxWidth(editRequired);
            AdjustTextBoxWidth(editOptional);
            AdjustTextBoxWidth(editLocation);

            AdjustTextBoxWidth(editStartTime);
            AdjustTextBoxWidth(editEndTime);



        }

        private void Form_Focus(object Sender, EventArgs e)
        {
            ThisAddIn.FocusBrowser();
        }

        /// <summary>
        /// For example, an inspector 900 wide with lblSubject 53 wide gives a box width of 847.
        /// </summary>
        private void AdjustTextBoxWidth(System.Windows.Forms.TextBox t)
        {
            if (t != null)
                t.Width = ThisAddIn.olApp.ActiveInspector().Width - lblSubject.Width;

        }


        private void webBrowser1_GotFocus(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Layout runs only after loading, so that Form_Resize already sees whether the attachments
        /// button is visible.
        /// </summary>
        private void webBrowser1_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
        {
            // A hidden button changes which height branch Form_Resize takes.
            if (((MeetingItem)this.OutlookItem).Attachments().Count == 0)
            {
                btnAttachments.Visible = false;
                btnAttachments.Enabled = false;
            }

            this.SizeChanged += new EventHandler(Form_Resize);
            this.Form_Resize(sender, e);
            this.Form_Focus(sender, e);
        }

        /// <summary>
        /// The about:blank load produced by setting DocumentText goes through. Every other
        /// navigation is cancelled and focus returns to the browser.
        /// </summary>
        private void webBrowser1_Navigating(object sender, WebBrowserNavigatingEventArgs e)
        {
            if (!e.Url.ToString().Contains("about:blank") && e.Url.ToString().Length > 0)
            {
                // Only http, https and mailto links are opened with the default handler. Other
                // schemes are cancelled with no action.
                if (e.Url.Scheme == Uri.UriSchemeHttp || e.Url.Scheme == Uri.UriSchemeHttps || e.Url.Scheme == Uri.UriSchemeMailto)
                    Process.Start(e.Url.OriginalString);
                ThisAddIn.FocusBrowser();
                e.Cancel = true;
            }
        }


        private void btnAttachments_Click(object sender, EventArgs e)
        {
            try
            {
                // Show the shared attachments object.
                dynamic foundCtrl = ThisAddIn.weapp.SharedObjects.Get("com.ElviLia.OutlookEnhance.Attachments", 0);
                // foundCtrl is dynamic, so a missing Show member fails only at run time and is
                // caught and logged below.
                if (foundCtrl != null)
                {
                    foundCtrl.Show();
                }
            }
            catch (Exception exc)
            {
                MyDebug.Exception(exc);
            }
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposes the designer container before the base form region cleans up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout puts the header rows 29 pixels apart from y 3, with the browser at y
        /// 236. The showing handler later overrides the widths and most of the label texts.
        /// </summary>
        private void InitializeComponent()
        {
            this.editFrom = new System.Windows.Forms.TextBox();
            this.lblFrom = new System.Windows.Forms.Label();
            this.webBrowser1 = new System.Windows.Forms.WebBrowser();
            this.editSent = new System.Windows.Forms.TextBox();
            this.lblSent = new System.Windows.Forms.Label();
            this.lblRequired = new System.Windows.Forms.Label();
            this.editRequired = new System.Windows.Forms.TextBox();
            this.lblOptional = new System.Windows.Forms.Label();
            this.editOptional = new System.Windows.Forms.TextBox();
            this.lblLocation = new System.Windows.Forms.Label();
            this.editLocation = new System.Windows.Forms.TextBox();
            this.lblSubject = new System.Windows.Forms.Label();
            this.editSubject = new System.Windows.Forms.TextBox();
            this.lblStartTime = new System.Windows.Forms.Label();
            this.editStartTime = new System.Windows.Forms.TextBox();
            this.lblEndTime = new System.Windows.Forms.Label();
            this.editEndTime = new System.Windows.Forms.TextBox();
            this.btnAttachments = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // editFrom
            // 
            this.editFrom.BackColor = System.Drawing.Color.WhiteSmoke;
            this.editFrom.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.editFrom.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.editFrom.ForeColor = System.Drawing.Color.Black;
            this.editFrom.Location = new System.Drawing.Point(71, 3);
            this.editFrom.Name = "editFrom";
            this.editFrom.ReadOnly = true;
            this.editFrom.Size = new System.Drawing.Size(735, 18);
            this.editFrom.TabIndex = 1;
            // 
            // lblFrom
            // 
            this.lblFrom.AutoSize = true;
            this.lblFrom.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.lblFrom.ForeColor = System.Drawing.Color.Black;
            this.lblFrom.Location = new System.Drawing.Point(4, 2);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.Size = new System.Drawing.Size(41, 17);
            this.lblFrom.TabIndex = 0;
            this.lblFrom.Text = "From:";
            // 
            // webBrowser1
            // 
            this.webBrowser1.AllowWebBrowserDrop = false;
            this.webBrowser1.Location = new System.Drawing.Point(0, 236);
            this.webBrowser1.Margin = new System.Windows.Forms.Padding(0);
            this.webBrowser1.MinimumSize = new System.Drawing.Size(20, 20);
            this.webBrowser1.Name = "webBrowser1";
            this.webBrowser1.Size = new System.Drawing.Size(822, 319);
            this.webBrowser1.TabIndex = 17;
            // 
            // editSent
            // 
            this.editSent.BackColor = System.Drawing.Color.WhiteSmoke;
            this.editSent.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.editSent.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.editSent.ForeColor = System.Drawing.Color.Black;
            this.editSent.Location = new System.Drawing.Point(71, 32);
            this.editSent.Name = "editSent";
            this.editSent.ReadOnly = true;
            this.editSent.Size = new System.Drawing.Size(735, 18);
            this.editSent.TabIndex = 3;
            // 
            // lblSent
            // 
            this.lblSent.AutoSize = true;
            this.lblSent.Font = new System.Drawing.Font("Segoe UI", 9.75F);
            this.lblSent.ForeColor = System.Drawing.Color.Black;
            this.lblSent.Location = new System.Drawing.Point(4, 31);
            this.lblSent.Name = "lblSent";
            this.lblSent.Size = new System.Drawing.Size(36, 17);
            this.lblSent.TabIndex = 2;
            this.lblSent.Text = "Sent:";
            // 
            // lblRequired
            // 
            this.lblRequired.AutoSize = true;
            this.lblRequired.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblRequired.Location = new System.Drawing.Point(3, 60);
            this.lblRequired.Name = "lblRequired";
            this.lblRequired.Size = new System.Drawing.Size(64, 17);
            this.lblRequired.TabIndex = 4;
            this.lblRequired.Text = "Required:";
            // 
            // editRequired
            // 
            this.editRequired.BackColor = System.Drawing.Color.WhiteSmoke;
            this.editRequired.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.editRequired.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editRequired.Location = new System.Drawing.Point(71, 61);
            this.editRequired.Name = "editRequired";
            this.editRequired.ReadOnly = true;
            this.editRequired.Size = new System.Drawing.Size(735, 18);
            this.editRequired.TabIndex = 5;
            // 
            // lblOptional
            // 
            this.lblOptional.AutoSize = true;
            this.lblOptional.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOptional.Location = new System.Drawing.Point(3, 89);
            this.lblOptional.Name = "lblOptional";
            this.lblOptional.Size = new System.Drawing.Size(61, 17);
            this.lblOptional.TabIndex = 6;
            this.lblOptional.Text = "Optional:";
            // 
            // editOptional
            // 
            this.editOptional.BackColor = System.Drawing.Color.WhiteSmoke;
            this.editOptional.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.editOptional.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editOptional.Location = new System.Drawing.Point(71, 90);
            this.editOptional.Name = "editOptional";
            this.editOptional.ReadOnly = true;
            this.editOptional.Size = new System.Drawing.Size(735, 18);
            this.editOptional.TabIndex = 7;
            // 
            // lblLocation
            // 
            this.lblLocation.AutoSize = true;
            this.lblLocation.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblLocation.Location = new System.Drawing.Point(3, 118);
            this.lblLocation.Name = "lblLocation";
            this.lblLocation.Size = new System.Drawing.Size(60, 17);
            this.lblLocation.TabIndex = 8;
            this.lblLocation.Text = "Location:";
            // 
            // editLocation
            // 
            this.editLocation.BackColor = System.Drawing.Color.WhiteSmoke;
            this.editLocation.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.editLocation.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editLocation.Location = new System.Drawing.Point(71, 119);
            this.editLocation.Name = "editLocation";
            this.editLocation.ReadOnly = true;
            this.editLocation.Size = new System.Drawing.Size(735, 18);
            this.editLocation.TabIndex = 9;
            // 
            // lblSubject
            // 
            this.lblSubject.AutoSize = true;
            this.lblSubject.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSubject.Location = new System.Drawing.Point(3, 147);
            this.lblSubject.Name = "lblSubject";
            this.lblSubject.Size = new System.Drawing.Size(53, 17);
            this.lblSubject.TabIndex = 10;
            this.lblSubject.Text = "Subject:";
            // 
            // editSubject
            // 
            this.editSubject.BackColor = System.Drawing.Color.WhiteSmoke;
            this.editSubject.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.editSubject.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editSubject.Location = new System.Drawing.Point(71, 148);
            this.editSubject.Name = "editSubject";
            this.editSubject.ReadOnly = true;
            this.editSubject.Size = new System.Drawing.Size(735, 18);
            this.editSubject.TabIndex = 11;
            // 
            // lblStartTime
            // 
            this.lblStartTime.AutoSize = true;
            this.lblStartTime.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblStartTime.Location = new System.Drawing.Point(3, 176);
            this.lblStartTime.Name = "lblStartTime";
            this.lblStartTime.Size = new System.Drawing.Size(70, 17);
            this.lblStartTime.TabIndex = 12;
            this.lblStartTime.Text = "Start Time:";
            // 
            // editStartTime
            // 
            this.editStartTime.BackColor = System.Drawing.Color.WhiteSmoke;
            this.editStartTime.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.editStartTime.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editStartTime.Location = new System.Drawing.Point(71, 177);
            this.editStartTime.Name = "editStartTime";
            this.editStartTime.ReadOnly = true;
            this.editStartTime.Size = new System.Drawing.Size(735, 18);
            this.editStartTime.TabIndex = 13;
            // 
            // lblEndTime
            // 
            this.lblEndTime.AutoSize = true;
            this.lblEndTime.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblEndTime.Location = new System.Drawing.Point(3, 205);
            this.lblEndTime.Name = "lblEndTime";
            this.lblEndTime.Size = new System.Drawing.Size(65, 17);
            this.lblEndTime.TabIndex = 14;
            this.lblEndTime.Text = "End Time:";
            // 
            // editEndTime
            // 
            this.editEndTime.BackColor = System.Drawing.Color.WhiteSmoke;
            this.editEndTime.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.editEndTime.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.editEndTime.Location = new System.Drawing.Point(71, 206);
            this.editEndTime.Name = "editEndTime";
            this.editEndTime.ReadOnly = true;
            this.editEndTime.Size = new System.Drawing.Size(735, 18);
            this.editEndTime.TabIndex = 15;
            // 
            // btnAttachments
            // 
            this.btnAttachments.Font = new System.Drawing.Font("Segoe UI", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.btnAttachments.Location = new System.Drawing.Point(70, 127);
            this.btnAttachments.Name = "btnAttachments";
            this.btnAttachments.Size = new System.Drawing.Size(97, 25);
            this.btnAttachments.TabIndex = 16;
            this.btnAttachments.Text = "Attachments...";
            this.btnAttachments.UseVisualStyleBackColor = true;
            this.btnAttachments.Click += new System.EventHandler(this.btnAttachments_Click);
            // 
            // MeetingBrowserRegion
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnAttachments);
            this.Controls.Add(this.editEndTime);
            this.Controls.Add(this.lblEndTime);
            this.Controls.Add(this.editStartTime);
            this.Controls.Add(this.lblStartTime);
            this.Controls.Add(this.editSubject);
            this.Controls.Add(this.lblSubject);
            this.Controls.Add(this.editLocation);
            this.Controls.Add(this.lblLocation);
            this.Controls.Add(this.editOptional);
            this.Controls.Add(this.lblOptional);
            this.Controls.Add(this.editRequired);
            this.Controls.Add(this.lblRequired);
            this.Controls.Add(this.editSent);
            this.Controls.Add(this.editFrom);
            this.Controls.Add(this.lblSent);
            this.Controls.Add(this.lblFrom);
            this.Controls.Add(this.webBrowser1);
            this.Name = "MeetingBrowserRegion";
            this.Size = new System.Drawing.Size(823, 555);
            this.FormRegionShowing += new System.EventHandler(this.MeetingBrowserRegion_FormRegionShowing);
            this.FormRegionClosed += new System.EventHandler(this.MeetingBrowserRegion_FormRegionClosed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// A separate region that is hidden in compose inspectors and the reading pane, so it
        /// appears only when a meeting is opened for reading.
        /// </summary>
        private static void InitializeManifest(Microsoft.Office.Tools.Outlook.FormRegionManifest manifest, Microsoft.Office.Tools.Outlook.Factory factory)
        {
            manifest.FormRegionName = "MeetingBrowserRegion";
            manifest.FormRegionType = Microsoft.Office.Tools.Outlook.FormRegionType.Separate;
            manifest.ShowInspectorCompose = false;
            manifest.ShowReadingPane = false;
            manifest.Title = "MeetingBrowserRegion";
        }

        /// <summary>
        /// Designer-created controls. The showing handler shares the boxes, the browser, lblSubject
        /// and btnAttachments with MessageInfo.
        /// </summary>
        private System.Windows.Forms.TextBox editFrom;
        private System.Windows.Forms.Label lblFrom;
        private System.Windows.Forms.WebBrowser webBrowser1;
        private System.Windows.Forms.TextBox editSent;
        private System.Windows.Forms.Label lblSent;
        private System.Windows.Forms.Label lblRequired;
        private System.Windows.Forms.TextBox editRequired;
        private System.Windows.Forms.Label lblOptional;
        private System.Windows.Forms.TextBox editOptional;
        private System.Windows.Forms.Label lblLocation;
        private System.Windows.Forms.TextBox editLocation;
        private System.Windows.Forms.Label lblSubject;
        private System.Windows.Forms.TextBox editSubject;
        private System.Windows.Forms.Label lblStartTime;
        private System.Windows.Forms.TextBox editStartTime;
        private System.Windows.Forms.Label lblEndTime;
        private System.Windows.Forms.TextBox editEndTime;
        private System.Windows.Forms.Button btnAttachments;
    }
}
