using System;
using System.Diagnostics;
using System.IO;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.Windows.Forms;
using Microsoft.Win32;

namespace CyneVel
{
    /// <summary>
    /// Interaktionslogik für ErrorWindow.xaml
    /// </summary>
    public partial class ErrorWindow : Window
    {
        /// <summary>
        /// Name, company, phone and email of the sender
        /// </summary>
        private string _Name,  _Firma, _Tel, _Mail;
        /// <summary>
        /// Path to directory of the errorfiles
        /// </summary>
        private string _ErrorLogPath;
        /// <summary>
        /// error message that should be written in the email or GET request
        /// </summary>
        private string _Anliegen = "";
        /// <summary>
        /// Online Browser for the POST request
        /// </summary>
        private System.Windows.Forms.WebBrowser Browser;

        /// <summary>
        /// Number of timer ticks while waiting for the website
        /// </summary>
        private int Rounds;

        /// <summary>
        /// Waiting timer, that is responsible for checking if the content of the website already is loaded
        /// </summary>
        private System.Windows.Forms.Timer WaitingTimer = new System.Windows.Forms.Timer();
        
        /// <summary>
        /// Current status of the errorreport, includes:
        /// -'TimerIsRunning'. Because of the not possible 'Async'-Funktion, the timer checks regularly
        /// if the webbrowser content is completed loaded ('DocumentCompleted'-Event).
        /// -'ErrorIsSent. The errormessage is successfully sent to the server
        /// -'ErrorIsUnsent. The timer function has exceeded and the content has not been loaded and/or sent
        /// </summary>
        public Status CurrentStatus = Status.ErrorIsUnsent;

        /// <summary>
        /// Webadress where you can send an errormessage via GET request
        /// </summary>
        private string KontaktURL = "http://www.vendor.example/ErrorReport.html";

        /// <summary>
        /// Webadress that is checking if the active system has a valid internet connection
        /// </summary>
        private string PingURL = "www.vendor.example";
        /// <summary>
        /// main constructor
        /// </summary>
        public ErrorWindow()
        {
            // InitializeComponent must run first, because setting Anliegen at the end of the
            // constructor writes into TxtAnliegen, which only exists after the XAML is loaded.
            this.InitializeComponent();
            // there are set the files in the default errorlog directory
            _ErrorLogPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\MelleLio";
            //Diretory is created, if it does not exist
            Directory.CreateDirectory(_ErrorLogPath);
            DirectoryInfo dir = new DirectoryInfo(_ErrorLogPath);
            string messagecontent = "";
            int nbrmessages = 0;
            // Only report files written at or after the last successful send or save are
            // collected, so each report is offered once; the default value of the setting makes
            // every matching file count.
            DateTime checktime = CyneVel.Properties.Settings.Default.LastErrorSend;

            // Files are read in the order GetFiles returns them; each non-blank one is appended as
            // its file name, a blank line, its text and another blank line.
            foreach (FileInfo file in dir.GetFiles())
            {
                // if file is no Errorfile it is not in the list of files, that have to be sent
                if (file.Name.StartsWith("MelleLio_Error_Report") && file.LastWriteTime >= checktime)
                {
                    // A file that cannot be opened throws out of the constructor, so the window is
                    // never created.
                    StreamReader reader = new StreamReader(file.FullName);
                    string myContent = reader.ReadToEnd();
                    //if file is not blank it is written to the content string
                    if (myContent.Trim() != "")
                    {
                        messagecontent = messagecontent + file.Name + "\n\n" + myContent + "\n\n";
                        nbrmessages++;
                    }
                    reader.Close();
                }
            }
            // The property setter is used rather than the field so the collected text also appears
            // in the text box.
            Anliegen = messagecontent;
        }
        #region functions
        /// <summary>
        /// Sends the erromessages as POST request
        /// </summary>
        /// <param name="contact">true if content should be loaded as a website, false if it should be send via Email</param>
        public void Send(bool contact)
        {
            try
            {
                // The settings and the ping come before the browser is created, so a failed ping
                // reaches the catch below and no timer is started.
                if (contact)
                {
                    // Checks if the automatic sendmode is activated and the details are saved in the settings
                    autoreport_Check();
                    Ping pingSender = new Ping();
                    // Ping.Send throws when the host name cannot be resolved or the request fails;
                    // a reply that merely times out does not throw, so it does not stop the send.
                    pingSender.Send(this.PingURL);//Make sure there is a connection to the internet before proceeding

                    // WebBrowser.Navigate returns before the page is loaded, so the form fields
                    // can only be filled later, from the timer.
                    Browser = new System.Windows.Forms.WebBrowser();
                    Browser.Navigate(this.KontaktURL); //loads the error report website
                    CurrentStatus = Status.TimerIsRunning;
                    //creates a new waiting-timer. It's debugt every 100 ms till the content is loaded or after 60 sec (600 rounds)
                    WaitingTimer = new System.Windows.Forms.Timer();
                    // 100 ms per tick and the 600-round limit in the tick handler give 600 x 100
                    // ms = 60 s before giving up.
                    WaitingTimer.Interval = 100;
                    WaitingTimer.Tick += new EventHandler(WaitingTimer_Tick);
                    WaitingTimer.Start();
                }
                else
                {
                    SendPerMail();
                }
            }
            catch //NO CONNECTION TO INTERNET ESTABLISHED
            {
                // Any exception here, including one from SendPerMail, leaves the report marked as
                // unsent; nothing is shown to the user.
                CurrentStatus = Status.ErrorIsUnsent;
            }
        }
        /// <summary>
        /// Waiting timer, that is responsible for checking if the content of the website already is loaded
        /// </summary>
        void WaitingTimer_Tick(object sender, EventArgs e)
        {
            // Rounds is never reset, so a second call to Send on the same window starts counting
            // from where the first stopped.
            Rounds++;
            try //TRY LOADING THE WEBSITE IN THE WEBBROWSER CONTROL
            {
                // While the page is not yet loaded, Document or one of the looked-up elements is
                // null and the call throws, which turns into a retry on the next tick.
                SendToWebsite();

                //no error occured ?  => everything went well and the webbrowser contains the Errorreport website

            }
            catch //We tried to load the website, and it failed.
            {
                //webbrowser did not load the webpage, try again in in 0.1 seconds
                if (Rounds == 600)
                {
                    //One minute passed and still nothing in the content of webbrowser? => something's wrong!
                    //kill the timer, show the user the error message, ask if they want to try
                    //sending by mail, and then close the window
                    WaitingTimer.Stop();
                    Browser.Dispose();
                    // This runs only once, on exactly round 600, because the timer is stopped just
                    // before it.
                    if (System.Windows.MessageBox.Show(CyneVel.Properties.ErrorWindow.ConnectionFailed, CyneVel.Properties.ErrorWindow.SendingError, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        SendPerMail();
                    }
                    else
                    {
                        CurrentStatus = Status.ErrorIsUnsent;
                    }
                    Close();
                }
            }
        }
        /// <summary>
        /// Sends the errormessage with the POST request to the preloded website in the browser
        /// </summary>
        private void SendToWebsite()
        {
           // The element ids must match the input fields of the page at KontaktURL; a missing id
           // throws, and that exception is treated as "not loaded yet".
           Browser.Document.GetElementById("anliegen").SetAttribute("value", _Anliegen);
           Browser.Document.GetElementById("subject").SetAttribute("value", "QuabeBex Errorreport");
            
           // When automatic reporting is on, the contact details come from the saved settings
           // instead of the fields captured from the text boxes, except the e-mail address, which
           // always comes from _Mail.
           if (!CyneVel.Properties.Settings.Default.ErrorReport)
            {
                Browser.Document.GetElementById("nachname").SetAttribute("value", _Name);
                Browser.Document.GetElementById("firma").SetAttribute("value", _Firma);
                Browser.Document.GetElementById("tel").SetAttribute("value", _Tel);
                Browser.Document.GetElementById("email").SetAttribute("value", _Mail); 
            }
            else
            {
                Browser.Document.GetElementById("nachname").SetAttribute("value", CyneVel.Properties.Settings.Default.Errorname);
                Browser.Document.GetElementById("firma").SetAttribute("value", CyneVel.Properties.Settings.Default.Errorcompany);
                Browser.Document.GetElementById("tel").SetAttribute("value", CyneVel.Properties.Settings.Default.Errorphone);
                Browser.Document.GetElementById("email").SetAttribute("value", _Mail); 
            }
            // Every field is set before Submit is clicked; the click is the last step that can
            // throw, so the status and settings below change only after a submit went through.
            Browser.Document.GetElementById("Submit").InvokeMember("click");
            // The browser is released once the page answering the submit, not the form page, has
            // loaded, so the send is not cut off.
            Browser.DocumentCompleted += (s, a) => { if (a.Url != new Uri(KontaktURL)) ((System.Windows.Forms.WebBrowser)s).Dispose(); };
            
            // The timer is stopped right after the submit so a later tick cannot submit the form a
            // second time.
            WaitingTimer.Stop();
            SaveErrorMessage();
            CurrentStatus = Status.ErrorIsSent;
            // Moving LastErrorSend forward stops the same log files from being collected again the
            // next time the window opens.
            CyneVel.Properties.Settings.Default.LastErrorSend = System.DateTime.Now;
            CyneVel.Properties.Settings.Default.Save();

            // The success message is shown only for a manual send; with automatic reporting the
            // send stays silent.
            if ( !CyneVel.Properties.Settings.Default.ErrorReport)
            {
                System.Windows.MessageBox.Show(CyneVel.Properties.ErrorWindow.SendToWebsite, CyneVel.Properties.ErrorWindow.SendingSuccess,  MessageBoxButton.OK, MessageBoxImage.Asterisk);
            }
        }
        /// <summary>
        /// Sends an email with all helpful information and attachments
        /// </summary>
        private void SendPerMail()
        {
            // For the fallback mailto path, report files are listed from _ErrorLogPath.
            DirectoryInfo dir = new DirectoryInfo(_ErrorLogPath);

            //Get Mail Program; with none registered, the mailto link below is used.
            string _MailProgram = Registry.CurrentUser.OpenSubKey("Software\\Clients\\Mail")?.GetValue("")?.ToString();

            //Send Mail
            string args = "";
            string mailto = "kontakt@vendor.example";
            string body = "";
            string subject = "Fehlermeldung vom " + DateTime.Now.ToShortDateString();

            if (!String.IsNullOrEmpty(TxtFirma.Text))
            {
                body = body + "Firma: " + TxtFirma.Text + "\n";
            }
            if (!String.IsNullOrEmpty(TxtName.Text))
            {
                body = body + "Name: " + TxtName.Text + "\n";
            }
            if (!String.IsNullOrEmpty(TxtTel.Text))
            {
                body = body + "Telefon: " + TxtTel.Text + "\n";
            }
            if (!String.IsNullOrEmpty(TxtMail.Text))
            {
                body = body + "E-Mail: " + TxtMail.Text + "\n";
            }
            // Only these two client names get a command line with the full report in the body; any
            // other client gets a mailto link that lists file paths to attach instead.
            switch (_MailProgram)
            {
                case "Microsoft Outlook":
                    // Double quotes are percent-encoded because the whole body sits inside one
                    // quoted command-line argument.
                    body = (body + _Anliegen).Replace("\"", "%22");
                    args = " -c IPM.Note /m \"" + mailto + "&subject=" + subject + "&body=" + body + "\"";
                    break;
                case "Mozilla Thunderbird":
                    body = (body + _Anliegen).Replace("\"", "%22");
                    // Thunderbird separates compose fields with commas, so commas in the body are
                    // encoded as %2C to stop them splitting the body.
                    args = "-osint -compose \"to=" + mailto + ",subject=" + subject + ",body=" + body.Replace(",", "%2C") + "\"";
                    break;
                default:
                    body = body + "Please attach the following files to your email:\n";
                    foreach (var file in dir.GetFiles())
                    {
                        if (file.Name.StartsWith("MelleLio_Error_Report"))
                        {
                            body = body + file.FullName + "\n";
                        }
                    }
                    Mailto(mailto, subject, body);
                    break;
            }
            if (args != "")
            {
                // The registry command looks like "C:\...\app.exe" /args; removing the quotes and
                // cutting after the ".exe" leaves only the executable path.
                string program = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Clients\\Mail\\" + _MailProgram + "\\Protocols\\mailto\\shell\\open\\command").GetValue("").ToString().Replace("\"", "");
                //sometimes file-ending is not .exe ?!
                int endOfFile = program.IndexOf(".exe", StringComparison.OrdinalIgnoreCase);

                // Without ".exe" in any case, the command is taken as it stands.
                if (endOfFile != -1)
                    program = program.Substring(0, endOfFile + 4);

                ProcessStartInfo email = new ProcessStartInfo();
                email.FileName = program;
                email.Arguments = args;
                
                Process sendingMail = new Process();
                sendingMail.StartInfo = email;
                sendingMail.Start();
            }
            // This records the report as sent once the mail client has been started; whether the
            // mail is really sent is not checked.
            SaveErrorMessage();
            CyneVel.Properties.Settings.Default.LastErrorSend = System.DateTime.Now;
            CyneVel.Properties.Settings.Default.Save();
            CurrentStatus = Status.ErrorIsSent;
        }
        /// <summary>
        /// Sends email via Mailto
        /// </summary>
        private void Mailto(string to, string subject, string body)
        {
            // The body is percent-encoded, so line breaks, '&', '#' and '%' stay in it; the
            // subject is passed as it is.
            body = Uri.EscapeDataString(body);
            Process.Start("mailto:" + to + "?subject=" + subject + "&body=" + body);
        }
        #endregion
        /// <summary>
        /// gets errormessage content
        /// </summary>
        public string Anliegen
        {
            get { return _Anliegen; }
            set
            {
                _Anliegen = value;
                // Setting the property also updates the text box; the text box writes back to the
                // field only when it loses focus.
                TxtAnliegen.Text = _Anliegen;
            }
        }
        #region eventhandler
        private void but_send_HTTP_Click(object sender, RoutedEventArgs e)
        {
            _Name = TxtName.Text;
            _Mail = TxtMail.Text;
            _Firma = TxtFirma.Text;
            _Tel = TxtTel.Text;
            Send(true);
            Close();
        }

        private void but_send_Mail_Click(object sender, RoutedEventArgs e)
        {
            _Name = TxtName.Text;
            _Mail = TxtMail.Text;
            _Firma = TxtFirma.Text;
            _Tel = TxtTel.Text;
            Send(false);
            Close();
        }

        private void but_cancel_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        /// <summary>
        /// saves errormessage content in file
        /// </summary>
        private void SaveErrorMessage()
        {
            int i = 0;
            // _ErrorLogPath itself is extended, so a second call in the same window nests the new
            // name under the previous file name instead of the log directory.
            _ErrorLogPath = _ErrorLogPath + "\\" + DateTime.Now.ToString("yyyyMMdd");
            string suffix = ".log";
            // The first free index is taken, e.g. 20240105_0.log exists and 20240105_1.log does
            // not, so 20240105_1.log is written.
            while (System.IO.File.Exists(_ErrorLogPath + "_" + i.ToString() + suffix))
                i++;
            _ErrorLogPath = _ErrorLogPath + "_" + i.ToString();
            // These saved copies start with a date, not "MelleLio_Error_Report", so the constructor
            // never collects them again.
            StreamWriter writeErrormessage = new StreamWriter(_ErrorLogPath + suffix);
            writeErrormessage.Write(_Anliegen);
            writeErrormessage.Close();
        }
        /// <summary>
        /// allows the user to save the errormessage on his desk
        /// </summary>
        private void But_Save_As_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Forms.SaveFileDialog errorFile = new System.Windows.Forms.SaveFileDialog();
            errorFile.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            if (errorFile.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                StreamWriter writer = new StreamWriter(errorFile.FileName);
                writer.Write(_Anliegen);
                writer.Close();
                // Saving to a file counts as a send, so the collected logs are not offered again.
                CyneVel.Properties.Settings.Default.LastErrorSend = System.DateTime.Now;
                CyneVel.Properties.Settings.Default.Save();
                Close();
            }
        }
        /// <summary>
        /// gets changed errormessage content
        /// </summary>
        private void txt_Anliegen_LostFocus(object sender, RoutedEventArgs e)
        {
            // Edits in the text box reach _Anliegen only when the box loses focus; clicking a WPF
            // button moves focus to it, so the edit is taken over before sending.
            _Anliegen = TxtAnliegen.Text;
        }
        /// <summary>
        /// processes all changes that have to do with the state of automatic sending
        /// </summary>
        private void autoreport_Check()
        {
            // IsChecked is a nullable bool, so the indeterminate state counts as unchecked.
            if (Autosend.IsChecked == true)   //the user checked that all errors should be sent automatically
            {
                CyneVel.Properties.Settings.Default.ErrorReport = true;
                
                //save the details about the user
                CyneVel.Properties.Settings.Default.Errormail = TxtMail.Text;
                CyneVel.Properties.Settings.Default.Errorphone = TxtTel.Text;
                CyneVel.Properties.Settings.Default.Errorname = TxtName.Text;
                CyneVel.Properties.Settings.Default.Errorcompany = TxtFirma.Text;
                CyneVel.Properties.Settings.Default.Save();
            }
            else
            {
                CyneVel.Properties.Settings.Default.ErrorReport = false;
                CyneVel.Properties.Settings.Default.Save();
            }
        }
        #endregion
        #region inner classes
        /// <summary>
        /// states of the error message 
        /// </summary>
        public enum Status
        {
            TimerIsRunning,
            ErrorIsSent,
            ErrorIsUnsent
        }
        #endregion
    }
}
