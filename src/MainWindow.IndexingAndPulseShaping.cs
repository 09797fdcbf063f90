/*
 * Drives the indexing and pulse-shaping pages by exchanging text commands with the device. The
 * indexing handlers go through ProcCMD, while the DK load buttons write to _serialPort directly
 * and read one reply line each. Each device handler stops the shared timer before its exchange and
 * restarts it afterwards with a 1000 interval. IsToMainboard chooses between two command forms for
 * every DK slot, and updateAll reads all sixteen slots back into the DK*_2 boxes, which the up and
 * down buttons step from. Save_Click stores the Page3 options in application settings, and
 * Decrypt_test_KeyDown turns a command log into a decoded text report.
 */
using StyleWindow.Properties;
using System;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Shell;


namespace StyleWindow {
    /// <summary>
    /// MainWindow
    /// </summary>
    public partial class MainWindow : System.Windows.Window {
        
        
        /// <summary>
        /// Starts indexing with IDX=1, then zeroes indexing_time_cnt and sets status to 5 before
        /// the timer restarts, so the first tick after the click already sees both values. The
        /// ProcCMD reply goes only into stemp and is never shown.
        /// </summary>
        private void IDX_Click(object sender, System.Windows.RoutedEventArgs e) {
            
            
            try {
                
                
                timer.Stop();
                
                
                stemp = ProcCMD("IDX=1");
                
                
                indexing_time_cnt = 0;
                
                
                status = 5;
                
                
                // The interval is set before Start. Whatever interval was in use before the click
                // is replaced by 1000, as in every handler here.
                timer.Interval = 1000;
                
                
                timer.Start();
            }
            catch (System.Exception ex) {
                
                
                // The caught exception is not shown, so the text is the same whichever step
                // failed, and the timer is left stopped.
                System.Windows.MessageBox.Show("Indexing process error.");
            }
        }
        
        /// <summary>
        /// Copies the six Page3 boxes into Settings.Default and persists them with Save.
        /// Convert.ToBoolean accepts only True or False, in any case and with surrounding spaces;
        /// other text such as yes or 1 throws FormatException and jumps to the catch.
        /// </summary>
        private void Save_Click(object sender, System.Windows.RoutedEventArgs e) {
            
            
            try {
                
                
                // If this or a later conversion throws, the properties already assigned stay
                // changed in memory for this run, but Save is never reached, so nothing new is
                // written to the settings store.
                Settings.Default.Cmd_Enabled = System.Convert.ToBoolean(cmd_enabled.Text);
                
                
                Settings.Default.Password_Disabled = System.Convert.ToBoolean(disable_password.Text);
                
                
                // Password is stored exactly as typed, with no conversion, so it can never be what
                // makes the save fail.
                Settings.Default.Password = Password.Text;
                
                
                Settings.Default.dis_CID = System.Convert.ToBoolean(disable_CID.Text);

                // PRF_delay_t is digit-filtered on input, but its text is stored as a string and
                // not parsed.
                Settings.Default.PRF_DT = PRF_delay_t.Text;
                
                
                Settings.Default.isShowSMR = System.Convert.ToBoolean(SMR_display.Text);
         
                // Save writes every user-scoped setting at once, including any changed elsewhere
                // since the last save.
                Settings.Default.Save();
                
                
                System.Windows.MessageBox.Show("Setting saved.");
            }
            catch (System.Exception ex) {
                
                
                System.Windows.MessageBox.Show("Unable to save setting.");
            }
        }
        
        private void Upload_Click(object sender, System.Windows.RoutedEventArgs e) {
        }
        
        /// <summary>
        /// Reads the four indexing values one query at a time and puts each reply in its box.
        /// Setting Text from code does not raise KeyDown, so filling the boxes does not send the
        /// values back to the device.
        /// </summary>
        private void Update_Indexing_Click(object sender, System.Windows.RoutedEventArgs e) {
            
            
            try {
                
                
                // The timer stays stopped across all four queries and restarts only after the last
                // one succeeds. If a query throws, boxes filled before it keep their new values
                // and the rest keep their old ones.
                timer.Stop();
                
                
                MTI.Text = ProcCMD("?MTI");
                
                
                MSN.Text = ProcCMD("?MSN");
                
                
                ATI.Text = ProcCMD("?ATI");
                
                
                ASN.Text = ProcCMD("?ASN");
                
                
                timer.Interval = 1000;
                
                
                timer.Start();
            }
            catch (System.Exception ex) {
                
                
                System.Windows.MessageBox.Show("Select indexing mode error.");
            }
        }
        
        /// <summary>
        /// Only Return sends; every other key falls through with no effect. The box text is
        /// appended to MTI= as typed, so text 120 becomes MTI=120, and an empty box sends MTI= with
        /// nothing after it.
        /// </summary>
        private void MTI_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            
            
            if ((e.Key == System.Windows.Input.Key.Return)) {
                
                
                try {
                    
                    
                    timer.Stop();
                    
                    
                    // The reply is kept only in stemp and nothing checks it. A refused value
                    // therefore shows no message, and the box keeps the typed text.
                    stemp = ProcCMD("MTI=" + MTI.Text);
                    
                    
                    timer.Interval = 1000;
                    
                    
                    timer.Start();
                }
                catch (System.Exception ex) {
                    
                    
                    System.Windows.MessageBox.Show("MTI processing error.");
                }
            }
        }
        
        /// <summary>
        /// Same flow as MTI_KeyDown with the MSN= prefix: Return sends the text as typed, the reply
        /// lands in stemp, and only an exception produces the message.
        /// </summary>
        private void MSN_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            
            
            if ((e.Key == System.Windows.Input.Key.Return)) {
                
                
                try {
                    
                    
                    timer.Stop();
                    
                    
                    stemp = ProcCMD("MSN=" + MSN.Text);
                    
                    
                    timer.Interval = 1000;
                    
                    
                    timer.Start();
                }
                catch (System.Exception ex) {
                    
                    
                    System.Windows.MessageBox.Show("MSN processing error.");
                }
            }
        }
        
        /// <summary>
        /// Same flow as MTI_KeyDown with the ATI= prefix; the reply is kept only in stemp.
        /// </summary>
        private void ATI_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            
            
            if ((e.Key == System.Windows.Input.Key.Return)) {
                
                
                try {
                    
                    
                    timer.Stop();
                    
                    
                    stemp = ProcCMD("ATI=" + ATI.Text);
                    
                    
                    timer.Interval = 1000;
                    
                    
                    timer.Start();
                }
                catch (System.Exception ex) {
                    
                    
                    System.Windows.MessageBox.Show("ATI processing error.");
                }
            }
        }
        
        /// <summary>
        /// Same flow as MTI_KeyDown with the ASN= prefix; the reply is kept only in stemp.
        /// </summary>
        private void ASN_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            
            
            if ((e.Key == System.Windows.Input.Key.Return)) {
                
                
                try {
                    
                    
                    timer.Stop();
                    
                    
                    stemp = ProcCMD("ASN=" + ASN.Text);
                    
                    
                    timer.Interval = 1000;
                    
                    
                    timer.Start();
                }
                catch (System.Exception ex) {
                    
                    
                    System.Windows.MessageBox.Show("ASN processing error.");
                }
            }
        }
        
        /// <summary>
        /// On Return, and only when the typed text matches a fixed string, it asks for a log file
        /// and writes a report of the file's decoded lines.
        /// </summary>
        private void Decrypt_test_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            
            
            if ((e.Key == System.Windows.Input.Key.Return)) {
                
                
                try {
                    
                    
                    // The comparison is ordinal and case-sensitive, so any difference in case or
                    // an extra space returns silently with no message.
                    if (Decrypt_test.Text != "BelriLor")
                    {
                        return;
                    }
                    
                    
                    Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();
                    
                    
                    // DefaultExt only adds .txt when the user types a name without an extension.
                    // It does not filter the list, so any file can be picked.
                    openFileDialog.DefaultExt = ".txt";
                    
                    
                    Nullable<bool> result = openFileDialog.ShowDialog();
                    
                    
                    // ShowDialog returns true only when the user confirms. Cancel or closing the
                    // dialog gives false, so both tests pass only on a confirmed choice.
                    if (((result.GetValueOrDefault() == true) 
                                && (result.HasValue == true)))
                    {
                        
                        
                        string sPath = openFileDialog.FileName;
                        
                        string sLine;
                        
                        string s = "";
                        
                        // FileMode.Open throws if the file is gone by now. The catch then shows
                        // the exception's own message.
                        using (var fsSource = new System.IO.FileStream(sPath, System.IO.FileMode.Open, System.IO.FileAccess.Read)) {
                            
                            // The report name is built from the local time down to the
                            // millisecond, followed by _test.txt. It is a relative path, so the
                            // report lands in the process's current directory.
                            string sSavePath = System.DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_fff") + "_test.txt";
                            
                            using (var srSource = new System.IO.StreamReader(fsSource, System.Text.Encoding.UTF8)) {
                                
                                
                                // The first line is read and discarded whatever it holds. On an
                                // empty file this returns null, and the loop below never runs.
                                srSource.ReadLine();
                                
                                
                                // ReadLine strips the CR or LF line end, so the text handed to the
                                // decoder carries no line break.
                                while ((sLine = srSource.ReadLine()) != null)
                                {
                                    
                                    // Only lines that begin with two > characters are converted,
                                    // and all others are skipped. The match is ordinal, so a line
                                    // with a leading space does not match.
                                    if (sLine.StartsWith(">>", System.StringComparison.Ordinal))
                                    {
                                        
                                        // >>报文
                                        using (var sw = new System.IO.StreamWriter(sSavePath, true))
                                        {
                                            
                                            // The writer is opened in append mode for each
                                            // matching line, so all decoded lines go into one
                                            // report file. A file already present under that name
                                            // would be extended rather than replaced.
                                            s = DecryptBase64(sLine.Substring(2));
                                            
                                            // A line made of the two > characters plus the Base64
                                            // of OK becomes <<OK in the report. The explicit \r\n
                                            // gives CRLF line ends whatever the writer's NewLine
                                            // is.
                                            sw.Write("<<" + s + "\r\n");
                                        }
                                    }
                                }
                                
                                // This message appears after the whole log is read, even if no
                                // line matched. In that case no writer was ever opened and no
                                // report file exists.
                                System.Windows.MessageBox.Show("A report has been created.");
                            }
                        }
                    }
                }
                catch (System.Exception err)
                {
                    
                    
                    // Invalid Base64 arrives here as a FormatException. Lines decoded before it
                    // stay in the report file.
                    System.Windows.MessageBox.Show(("Error while opening the input cmd list txt file: " 
                                    + err.Message), "Error", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                }
            }
        }

        /// <summary>
        /// A log line's text after ">>" is Base64; it is returned decoded as UTF-8 text.
        /// </summary>
        private string DecryptBase64(string s) {
            
            
            // FromBase64String throws FormatException on a wrong length or a stray character, and
            // the caller's catch handles it. Bytes that are not valid UTF-8 do not throw;
            // GetString replaces them with the replacement character.
            return System.Text.Encoding.UTF8.GetString(System.Convert.FromBase64String(s));
        }
        
        /// <summary>
        /// Sends DKA's text straight to the port, bypassing ProcCMD, shows the single reply line in
        /// RES, then calls updateAll to refresh all sixteen readback boxes. With IsToMainboard
        /// checked the command is DPK=110 followed by the value, so text 200 gives DPK=110200;
        /// otherwise it is DKA=200.
        /// </summary>
        private void DKA_load_Click(object sender, System.Windows.RoutedEventArgs e) {
            
            
            try {
                
                
                timer.Stop();
                
                
                // Both buffers are emptied before the write, so bytes left over from an earlier
                // exchange cannot be read as the reply to this command.
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true)) {
                    
                    
                    // No range check is made here, unlike the Return handlers of DK0 to DK3. The
                    // text goes out as typed, and an empty box sends the prefix alone.
                    _serialPort.Write("DPK=110" + DKA.Text + "\r\n");
                }
                else {
                    
                    
                    _serialPort.Write("DKA=" + DKA.Text + "\r\n");
                }
                
                
                // ReadLine blocks the UI thread until the port's NewLine arrives, or until its
                // ReadTimeout expires if one is set. A timeout throws and lands in the catch.
                RES.Text = _serialPort.ReadLine();
                
                
                // updateAll stops and restarts the timer itself and catches its own errors. This
                // handler still reaches its own restart below even when the readback fails.
                updateAll();
                
                
                timer.Interval = 1000;
                
                
                timer.Start();
            }
            catch (System.Exception ex) {
                
                
                System.Windows.MessageBox.Show("Error while sending/receiving command (DKA).");
            }
        }
        
        /// <summary>
        /// Same as DKA_load_Click for DKB: the mainboard form is DPK=111 followed by the value,
        /// otherwise DKB= followed by the value.
        /// </summary>
        private void DKB_load_Click(object sender, System.Windows.RoutedEventArgs e) {
            
            
            try {
                
                
                timer.Stop();
                
                
                // Clearing must come before the write, because discarding the output buffer
                // afterwards could drop part of the command not yet sent.
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true)) {
                    
                    
                    _serialPort.Write("DPK=111" + DKB.Text + "\r\n");
                }
                else {
                    
                    
                    _serialPort.Write("DKB=" + DKB.Text + "\r\n");
                }
                
                
                RES.Text = _serialPort.ReadLine();
                
                
                updateAll();
                
                
                timer.Interval = 1000;
                
                
                timer.Start();
            }
            catch (System.Exception ex) {
                
                
                System.Windows.MessageBox.Show("Error while sending/receiving command (DKB).");
            }
        }
        
        /// <summary>
        /// Same as DKA_load_Click for DKC, with the mainboard form DPK=112 followed by the value.
        /// </summary>
        private void DKC_load_Click(object sender, System.Windows.RoutedEventArgs e) {
            
            
            try {
                
                
                timer.Stop();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true)) {
                    
                    
                    // The two digits after DPK=1 keep counting from DKA at 10, so DKC uses 12.
                    _serialPort.Write("DPK=112" + DKC.Text + "\r\n");
                }
                else {
                    
                    
                    _serialPort.Write("DKC=" + DKC.Text + "\r\n");
                }
                
                
                RES.Text = _serialPort.ReadLine();
                
                
                updateAll();
                
                
                timer.Interval = 1000;
                
                
                timer.Start();
            }
            catch (System.Exception ex) {
                
                
                System.Windows.MessageBox.Show("Error while sending/receiving command (DKC).");
            }
        }
        
        /// <summary>
        /// Same as DKA_load_Click for DKD, with the mainboard form DPK=113 followed by the value.
        /// </summary>
        private void DKD_load_Click(object sender, System.Windows.RoutedEventArgs e) {
            
            
            try {
                
                
                timer.Stop();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true)) {
                    
                    
                    _serialPort.Write("DPK=113" + DKD.Text + "\r\n");
                }
                else {
                    
                    
                    _serialPort.Write("DKD=" + DKD.Text + "\r\n");
                }
                
                
                RES.Text = _serialPort.ReadLine();
                
                
                updateAll();
                
                
                timer.Interval = 1000;
                
                
                timer.Start();
            }
            catch (System.Exception ex) {
                
                
                System.Windows.MessageBox.Show("Error while sending/receiving command (DKD).");
            }
        }
        
        /// <summary>
        /// Same as DKA_load_Click for DKE, with the mainboard form DPK=114 followed by the value.
        /// </summary>
        private void DKE_load_Click(object sender, System.Windows.RoutedEventArgs e) {
            
            
            try {
                
                
                timer.Stop();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true)) {
                    
                    
                    _serialPort.Write("DPK=114" + DKE.Text + "\r\n");
                }
                else {
                    
                    
                    _serialPort.Write("DKE=" + DKE.Text + "\r\n");
                }
                
                
                RES.Text = _serialPort.ReadLine();
                
                
                updateAll();
                
                
                timer.Interval = 1000;
                
                
                timer.Start();
            }
            catch (System.Exception ex) {
                
                
                System.Windows.MessageBox.Show("Error while sending/receiving command (DKE).");
            }
        }
        
        /// <summary>
        /// Last of the six slider-slot load buttons: DKF uses DPK=115 in mainboard form and DKF=
        /// otherwise.
        /// </summary>
        private void DKF_load_Click(object sender, System.Windows.RoutedEventArgs e) {
            
            
            try {
                
                
                timer.Stop();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true)) {
                    
                    
                    _serialPort.Write("DPK=115" + DKF.Text + "\r\n");
                }
                else {
                    
                    
                    _serialPort.Write("DKF=" + DKF.Text + "\r\n");
                }
                
                
                RES.Text = _serialPort.ReadLine();
                
                
                updateAll();
                
                
                timer.Interval = 1000;
                
                
                timer.Start();
            }
            catch (System.Exception ex) {
                
                
                System.Windows.MessageBox.Show("Error while sending/receiving command (DKF).");
            }
        }
        
        /// <summary>
        /// Sends all sixteen slots in turn, DK0 to DK9 and then DKA to DKF. Each step clears the
        /// buffers, writes once and reads one reply line, and updateAll refreshes the readbacks
        /// only after the last step. Each reply overwrites stemp, so only the DKF reply survives
        /// and none is shown. No value is range-checked here.
        /// </summary>
        private void DPK_Load_Click(object sender, System.Windows.RoutedEventArgs e) {
            
            
            try {
                
                
                timer.Stop();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                // IsToMainboard is checked again for every slot. In mainboard form the two digits
                // after DPK=1 run from 00 for DK0 to 15 for DKF.
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    // The value is appended unpadded, so text 45 gives DPK=10045 and text 200
                    // gives DPK=100200; the command length follows the text.
                    _serialPort.Write("DPK=100" + DK0.Text + "\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("DK0=" + DK0.Text + "\r\n");
                }
                
                
                // If this or any later ReadLine throws, the remaining slots are not sent and the
                // slots already written keep their new values. updateAll then does not run, so the
                // readback boxes still show the state from before the click.
                this.stemp = _serialPort.ReadLine();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=101" + DK1.Text + "\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("DK1=" + DK1.Text + "\r\n");
                }
                
                
                this.stemp = _serialPort.ReadLine();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=102" + DK2.Text + "\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("DK2=" + DK2.Text + "\r\n");
                }
                
                
                this.stemp = _serialPort.ReadLine();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=103" + DK3.Text + "\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("DK3=" + DK3.Text + "\r\n");
                }
                
                
                this.stemp = _serialPort.ReadLine();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=104" + DK4.Text + "\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("DK4=" + DK4.Text + "\r\n");
                }
                
                
                this.stemp = _serialPort.ReadLine();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=105" + DK5.Text + "\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("DK5=" + DK5.Text + "\r\n");
                }
                
                
                this.stemp = _serialPort.ReadLine();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=106" + DK6.Text + "\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("DK6=" + DK6.Text + "\r\n");
                }
                
                
                this.stemp = _serialPort.ReadLine();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=107" + DK7.Text + "\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("DK7=" + DK7.Text + "\r\n");
                }
                
                
                this.stemp = _serialPort.ReadLine();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=108" + DK8.Text + "\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("DK8=" + DK8.Text + "\r\n");
                }
                
                
                this.stemp = _serialPort.ReadLine();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=109" + DK9.Text + "\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("DK9=" + DK9.Text + "\r\n");
                }
                
                
                this.stemp = _serialPort.ReadLine();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                // The six slider slots follow; their mainboard digits continue at 10 for DKA.
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=110" + DKA.Text + "\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("DKA=" + DKA.Text + "\r\n");
                }
                
                
                this.stemp = _serialPort.ReadLine();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=111" + DKB.Text + "\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("DKB=" + DKB.Text + "\r\n");
                }
                
                
                this.stemp = _serialPort.ReadLine();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=112" + DKC.Text + "\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("DKC=" + DKC.Text + "\r\n");
                }
                
                
                this.stemp = _serialPort.ReadLine();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=113" + DKD.Text + "\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("DKD=" + DKD.Text + "\r\n");
                }
                
                
                this.stemp = _serialPort.ReadLine();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=114" + DKE.Text + "\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("DKE=" + DKE.Text + "\r\n");
                }
                
                
                this.stemp = _serialPort.ReadLine();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=115" + DKF.Text + "\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("DKF=" + DKF.Text + "\r\n");
                }
                
                
                // The DKF reply is the value left in stemp when the handler returns.
                this.stemp = _serialPort.ReadLine();
                
                
                // updateAll runs once after all sixteen writes rather than after each one, so the
                // readbacks are fetched in a single pass.
                updateAll();
                
                
                timer.Interval = 1000;
                
                
                timer.Start();
            }
            catch (System.Exception ex) {
                
                
                System.Windows.MessageBox.Show("Error while sending/receiving command (DPK LOAD).");
            }
        }
        
        /// <summary>
        /// Reads back all sixteen slots, DK0 to DKF, into the matching _2 boxes. Each step clears
        /// both buffers and sends either DPK=2 plus the two-digit slot plus 000, from DPK=200000
        /// for DK0 to DPK=215000 for DKF, or ?DKn. It then keeps three characters of the reply. The
        /// timer is stopped on entry and restarted with a 1000 interval only on success.
        /// </summary>
        private void updateAll() {
            
            
            try {
                
                
                timer.Stop();
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    // The mainboard query always ends in 000 after the slot digits; only the reply
                    // is used.
                    _serialPort.Write("DPK=200000\r\n");
                }
                else
                {
                    
                    
                    // Without the mainboard flag the query is ?DK0, and the same three-character
                    // slice is taken from its reply.
                    _serialPort.Write("?DK0\r\n");
                }
                
                
                // Substring(3, 3) keeps the three characters after the first three, so reply
                // XYZ045 gives 045 and anything beyond is cut. A reply shorter than six characters
                // throws ArgumentOutOfRangeException and ends the pass.
                DK0_2.Text = _serialPort.ReadLine().Substring(3, 3);
                
                
                // The up and down buttons parse the slice just stored, so text 045 becomes 45
                // there.
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=201000\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("?DK1\r\n");
                }
                
                
                DK1_2.Text = _serialPort.ReadLine().Substring(3, 3);
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=202000\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("?DK2\r\n");
                }
                
                
                DK2_2.Text = _serialPort.ReadLine().Substring(3, 3);
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=203000\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("?DK3\r\n");
                }
                
                
                DK3_2.Text = _serialPort.ReadLine().Substring(3, 3);
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=204000\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("?DK4\r\n");
                }
                
                
                DK4_2.Text = _serialPort.ReadLine().Substring(3, 3);
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=205000\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("?DK5\r\n");
                }
                
                
                DK5_2.Text = _serialPort.ReadLine().Substring(3, 3);
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=206000\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("?DK6\r\n");
                }
                
                
                DK6_2.Text = _serialPort.ReadLine().Substring(3, 3);
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=207000\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("?DK7\r\n");
                }
                
                
                DK7_2.Text = _serialPort.ReadLine().Substring(3, 3);
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=208000\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("?DK8\r\n");
                }
                
                
                DK8_2.Text = _serialPort.ReadLine().Substring(3, 3);
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=209000\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("?DK9\r\n");
                }
                
                
                DK9_2.Text = _serialPort.ReadLine().Substring(3, 3);
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=210000\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("?DKA\r\n");
                }
                
                
                // DKA_2 to DKF_2 are filled the same way; the sliders dka to dkf are not moved
                // here.
                DKA_2.Text = _serialPort.ReadLine().Substring(3, 3);
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=211000\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("?DKB\r\n");
                }
                
                
                DKB_2.Text = _serialPort.ReadLine().Substring(3, 3);
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=212000\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("?DKC\r\n");
                }
                
                
                DKC_2.Text = _serialPort.ReadLine().Substring(3, 3);
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=213000\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("?DKD\r\n");
                }
                
                
                DKD_2.Text = _serialPort.ReadLine().Substring(3, 3);
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=214000\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("?DKE\r\n");
                }
                
                
                DKE_2.Text = _serialPort.ReadLine().Substring(3, 3);
                
                
                _serialPort.DiscardOutBuffer();
                
                
                _serialPort.DiscardInBuffer();
                
                
                if ((this.IsToMainboard.IsChecked == true))
                {
                    
                    
                    _serialPort.Write("DPK=215000\r\n");
                }
                else
                {
                    
                    
                    _serialPort.Write("?DKF\r\n");
                }
                
                
                // DKF_2 is the last box filled. Only a pass that gets through all sixteen reaches
                // the timer restart below.
                DKF_2.Text = _serialPort.ReadLine().Substring(3, 3);
                
                
                timer.Interval = 1000;
                
                
                timer.Start();
            }
            catch (System.Exception ex) {
                
                
                // On any failure the timer is left stopped, and the boxes after the failing slot
                // keep their old text. The callers in this class restart the timer themselves
                // after updateAll returns.
                System.Windows.MessageBox.Show("Error while sending/receiving command (DPK UPDATE).");
            }
        }
        
        /// <summary>
        /// On Return, sends DK0's typed text if it parses to a whole number from 30 to 255; 29 or
        /// 256 shows a message instead. The text goes out as typed, not as the parsed number, so
        /// 0045 passes as 45 and is sent as DK0=0045, or DPK=1000045 in mainboard form.
        /// </summary>
        private void DK0_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            
            
            if ((e.Key == System.Windows.Input.Key.Return)) {
                
                
                try {
                    
                    
                    timer.Stop();
                    
                    
                    int code;
                    
                    
                    // TryParse fails on empty text or on a number beyond int range. Either case
                    // takes the out-of-range branch rather than throwing.
                    if ((int.TryParse(DK0.Text, out code) 
                                && ((code >= 30) 
                                && (code <= 255))))
                    {
                        
                        
                        if ((this.IsToMainboard.IsChecked == true))
                        {
                            
                            
                            RES.Text = ProcCMD("DPK=100" + DK0.Text);
                        }
                        else
                        {
                            
                            
                            RES.Text = ProcCMD("DK0=" + DK0.Text);
                        }
                    }
                    else {
                        
                        
                        // The message box is modal, so the refresh below runs only after the user
                        // closes it, and it runs for a rejected entry too.
                        System.Windows.MessageBox.Show("Setting out of range.");
                    }
                    
                    
                    updateAll();
                    
                    
                    timer.Interval = 1000;
                    
                    
                    timer.Start();
                }
                catch (System.Exception ex) {
                    
                    
                    System.Windows.MessageBox.Show("Error while sending/receiving command (DK0).");
                }
            }
        }
        
        /// <summary>
        /// Steps DK0 up by one from the readback in DK0_2, not from the DK0 entry box, so it always
        /// starts from the value last read from the device. The guard allows 30 to 254, keeping the
        /// sent value within 31 to 255: readback 254 sends 255, and readback 255 shows the range
        /// message.
        /// </summary>
        private void DK0_up_Click(object sender, System.Windows.RoutedEventArgs e) {
            
            
            try {
                
                
                timer.Stop();
                
                
                // Both step buttons are disabled for the exchange and enabled again only after
                // updateAll returns. If an exception reaches the catch, they stay disabled.
                DK0_up.IsEnabled = false;
                
                
                DK0_down.IsEnabled = false;
                
                
                int code;
                
                
                // Empty or non-numeric text in DK0_2 fails TryParse and gives the range message
                // instead of an exception.
                if ((int.TryParse(DK0_2.Text, out code) 
                            && ((code >= 30) 
                            && (code < 255))))
                {
                    
                    
                    if ((this.IsToMainboard.IsChecked == true))
                    {
                        
                        
                        // code + 1 is sent as plain digits, so readback 045 goes out as 46 with no
                        // leading zeros.
                        RES.Text = ProcCMD("DPK=100" + (code + 1).ToString());
                    }
                    else
                    {
                        
                        
                        RES.Text = ProcCMD("DK0=" + (code + 1).ToString());
                    }
                }
                else {
                    
                    
                    System.Windows.MessageBox.Show("Setting out of range.");
                }
                
                
                // updateAll refreshes DK0_2, so a repeated click steps again from the new device
                // value.
                updateAll();
                
                
                DK0_up.IsEnabled = true;
                
                
                DK0_down.IsEnabled = true;
                timer.Interval = 1000;
                timer.Start();
            }
            catch {
                
                
                // This catch takes no exception variable and handles every exception the same way.
                // The timer stays stopped, and both step buttons stay disabled.
                System.Windows.MessageBox.Show("Error while sending/receiving command (DK0).");
            }
        }
        
        /// <summary>
        /// Mirror of DK0_up_Click. The guard allows 31 to 255, so the lowest value it can send is
        /// 30, the same floor as DK0_KeyDown: readback 31 sends 30, and readback 30 shows the range
        /// message.
        /// </summary>
        private void DK0_down_Click(object sender, System.Windows.RoutedEventArgs e) {
            
            
            try {
                
                
                timer.Stop();
                
                
                DK0_up.IsEnabled = false;
                
                
                DK0_down.IsEnabled = false;
                
                
                int code;
                
                
                if ((int.TryParse(DK0_2.Text, out code) 
                            && ((code > 30) 
                            && (code <= 255))))
                {
                    
                    
                    if ((this.IsToMainboard.IsChecked == true))
                    {
                        
                        
                        // code - 1 is sent as plain digits, so readback 100 sends 99.
                        RES.Text = ProcCMD("DPK=100" + (code - 1).ToString());
                    }
                    else
                    {
                        
                        
                        RES.Text = ProcCMD("DK0=" + (code - 1).ToString());
                    }
                }
                else {
                    
                    
                    System.Windows.MessageBox.Show("Setting out of range.");
                }
                
                
                updateAll();
                
                
                DK0_up.IsEnabled = true;
                
                
                DK0_down.IsEnabled = true;
                timer.Interval = 1000;
                timer.Start();
            }
            catch {
                
                
                System.Windows.MessageBox.Show("Error while sending/receiving command (DK0).");
            }
        }
        
        /// <summary>
        /// Same flow as DK0_KeyDown with a floor of 50 instead of 30. Text from 50 to 255 is sent
        /// as typed after DK1= or DPK=101, and anything else shows the range message before the
        /// readback refresh.
        /// </summary>
        private void DK1_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            
            
            if ((e.Key == System.Windows.Input.Key.Return)) {
                
                
                try {
                    
                    
                    timer.Stop();
                    
                    
                    int code;
                    
                    
                    if ((int.TryParse(DK1.Text, out code) 
                                && ((code >= 50) 
                                && (code <= 255))))
                    {
                        
                        
                        if ((this.IsToMainboard.IsChecked == true))
                        {
                            
                            
                            RES.Text = ProcCMD("DPK=101" + DK1.Text);
                        }
                        else
                        {
                            
                            
                            RES.Text = ProcCMD("DK1=" + DK1.Text);
                        }
                    }
                    else {
                        
                        
                        System.Windows.MessageBox.Show("Setting out of range.");
                    }
                    
                    
                    updateAll();
                    timer.Interval = 1000;
                    timer.Start();
                }
                catch (System.Exception ex) {
                    
                    
                    System.Windows.MessageBox.Show("Error while sending/receiving command (DK1).");
                }
            }
        }
        
        /// <summary>
        /// Steps from DK1_2 with the guard 50 to 254, so sent values stay within 51 to 255,
        /// matching the DK1_KeyDown ceiling.
        /// </summary>
        private void DK1_up_Click(object sender, System.Windows.RoutedEventArgs e) {
            
            
            try {
                
                
                timer.Stop();
                
                
                DK1_up.IsEnabled = false;
                
                
                DK1_down.IsEnabled = false;
                
                
                int code;
                
                
                if ((int.TryParse(DK1_2.Text, out code) 
                            && ((code >= 50) 
                            && (code < 255))))
                {
                    
                    
                    if ((this.IsToMainboard.IsChecked == true))
                    {
                        
                        
                        RES.Text = ProcCMD("DPK=101" + (code + 1).ToString());
                    }
                    else
                    {
                        
                        
                        RES.Text = ProcCMD("DK1=" + (code + 1).ToString());
                    }
                }
                else {
                    
                    
                    System.Windows.MessageBox.Show("Setting out of range.");
                }
                
                
                updateAll();
                
                
                DK1_up.IsEnabled = true;
                
                
                DK1_down.IsEnabled = true;
                timer.Interval = 1000;
                timer.Start();
            }
            catch {
                
                
                System.Windows.MessageBox.Show("Error while sending/receiving command (DK1).");
            }
        }
        
        /// <summary>
        /// The guard 51 to 255 keeps the sent value at 50 or above: readback 51 sends 50, and
        /// readback 50 is refused.
        /// </summary>
        private void DK1_down_Click(object sender, System.Windows.RoutedEventArgs e) {
            
            
            try {
                
                
                timer.Stop();
                
                
                DK1_up.IsEnabled = false;
                
                
                DK1_down.IsEnabled = false;
                
                
                int code;
                
                
                if ((int.TryParse(DK1_2.Text, out code) 
                            && ((code > 50) 
                            && (code <= 255))))
                {
                    
                    
                    if ((this.IsToMainboard.IsChecked == true))
                    {
                        
                        
                        RES.Text = ProcCMD("DPK=101" + (code - 1).ToString());
                    }
                    else
                    {
                        
                        
                        RES.Text = ProcCMD("DK1=" + (code - 1).ToString());
                    }
                }
                else {
                    
                    
                    System.Windows.MessageBox.Show("Setting out of range.");
                }
                
                
                updateAll();
                
                
                DK1_up.IsEnabled = true;
                
                
                DK1_down.IsEnabled = true;
                timer.Interval = 1000;
                timer.Start();
            }
            catch {
                
                
                System.Windows.MessageBox.Show("Error while sending/receiving command (DK1).");
            }
        }
        
        /// <summary>
        /// DK2 shares DK1's range of 50 to 255. The mainboard form is DPK=102 followed by the typed
        /// text.
        /// </summary>
        private void DK2_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            
            
            if ((e.Key == System.Windows.Input.Key.Return)) {
                
                
                try {
                    
                    
                    timer.Stop();
                    
                    
                    int code;
                    
                    
                    if ((int.TryParse(DK2.Text, out code) 
                                && ((code >= 50) 
                                && (code <= 255))))
                    {
                        
                        
                        if ((this.IsToMainboard.IsChecked == true))
                        {
                            
                            
                            RES.Text = ProcCMD("DPK=102" + DK2.Text);
                        }
                        else
                        {
                            
                            
                            RES.Text = ProcCMD("DK2=" + DK2.Text);
                        }
                    }
                    else {
                        
                        
                        System.Windows.MessageBox.Show("Setting out of range.");
                    }
                    
                    
                    updateAll();
                    timer.Interval = 1000;
                    timer.Start();
                }
                catch (System.Exception ex) {
                    
                    
                    System.Windows.MessageBox.Show("Error while sending/receiving command (DK2).");
                }
            }
        }
        
        /// <summary>
        /// Guard 50 to 254 on DK2_2, so readback 254 sends 255 and readback 255 is refused.
        /// </summary>
        private void DK2_up_Click(object sender, System.Windows.RoutedEventArgs e) {
            
            
            try {
                
                
                timer.Stop();
                
                
                DK2_up.IsEnabled = false;
                
                
                DK2_down.IsEnabled = false;
                
                
                int code;
                
                
                if ((int.TryParse(DK2_2.Text, out code) 
                            && ((code >= 50) 
                            && (code < 255))))
                {
                    
                    
                    if ((this.IsToMainboard.IsChecked == true))
                    {
                        
                        
                        RES.Text = ProcCMD("DPK=102" + (code + 1).ToString());
                    }
                    else
                    {
                        
                        
                        RES.Text = ProcCMD("DK2=" + (code + 1).ToString());
                    }
                }
                else {
                    
                    
                    System.Windows.MessageBox.Show("Setting out of range.");
                }
                
                
                updateAll();
                
                
                DK2_up.IsEnabled = true;
                
                
                DK2_down.IsEnabled = true;
                timer.Interval = 1000;
                timer.Start();
            }
            catch {
                
                
                System.Windows.MessageBox.Show("Error while sending/receiving command (DK2).");
            }
        }
        
        /// <summary>
        /// Guard 51 to 255 on DK2_2; the lowest value it can send is 50.
        /// </summary>
        private void DK2_down_Click(object sender, System.Windows.RoutedEventArgs e) {
            
            
            try {
                
                
                timer.Stop();
                
                
                DK2_up.IsEnabled = false;
                
                
                DK2_down.IsEnabled = false;
                
                
                int code;
                
                
                if ((int.TryParse(DK2_2.Text, out code) 
                            && ((code > 50) 
                            && (code <= 255))))
                {
                    
                    
                    if ((this.IsToMainboard.IsChecked == true))
                    {
                        
                        
                        RES.Text = ProcCMD("DPK=102" + (code - 1).ToString());
                    }
                    else
                    {
                        
                        
                        RES.Text = ProcCMD("DK2=" + (code - 1).ToString());
                    }
                }
                else {
                    
                    
                    System.Windows.MessageBox.Show("Setting out of range.");
                }
                
                
                updateAll();
                
                
                DK2_up.IsEnabled = true;
                
                
                DK2_down.IsEnabled = true;
                timer.Interval = 1000;
                timer.Start();
            }
            catch {
                
                
                System.Windows.MessageBox.Show("Error while sending/receiving command (DK2).");
            }
        }
        
        /// <summary>
        /// DK3 uses a floor of 60, above the 30 of DK0 and the 50 of DK1 and DK2. Text 59 is
        /// refused, and 60 to 255 is sent as DK3= or DPK=103 followed by the typed text.
        /// </summary>
        private void DK3_KeyDown(object sender, System.Windows.Input.KeyEventArgs e) {
            
            
            if ((e.Key == System.Windows.Input.Key.Return)) {
                
                
                try {
                    
                    
                    timer.Stop();
                    
                    
                    int code;
                    
                    
                    if ((int.TryParse(DK3.Text, out code) 
                                && ((code >= 60) 
                                && (code <= 255))))
                    {
                        
                        
                        if ((this.IsToMainboard.IsChecked == true))
                        {
                            
                            
                            RES.Text = ProcCMD("DPK=103" + DK3.Text);
                        }
                        else
                        {
                            
                            
                            RES.Text = ProcCMD("DK3=" + DK3.Text);
                        }
                    }
                    else {
                        
                        
                        System.Windows.MessageBox.Show("Setting out of range.");
                    }
                    
                    
                    updateAll();
                    timer.Interval = 1000;
                    timer.Start();
                }
                catch (System.Exception ex) {
                    
                    
                    System.Windows.MessageBox.Show("Error while sending/receiving command (DK3).");
                }
            }
        }
        
        /// <summary>
        /// Guard 60 to 254 on DK3_2: readback 60 sends 61, and readback 254 sends 255.
        /// </summary>
        private void DK3_up_Click(object sender, System.Windows.RoutedEventArgs e) {
            
            
            try {
                
                
                timer.Stop();
                
                
                DK3_up.IsEnabled = false;
                
                
                DK3_down.IsEnabled = false;
                
                
                int code;
                
                
                if ((int.TryParse(DK3_2.Text, out code) 
                            && ((code >= 60) 
                            && (code < 255))))
                {
                    
                    
                    if ((this.IsToMainboard.IsChecked == true))
                    {
                        
                        
                        RES.Text = ProcCMD("DPK=103" + (code + 1).ToString());
                    }
                    else
                    {
                        
                        
                        RES.Text = ProcCMD("DK3=" + (code + 1).ToString());
                    }
                }
                else {
                    
                    
                    System.Windows.MessageBox.Show("Setting out of range.");
                }
                
                
                // Each one-step change is followed by sixteen more exchanges in updateAll, each a
                // blocking ReadLine on the UI thread.
                updateAll();
                
                
                DK3_up.IsEnabled = true;
                
                
                DK3_down.IsEnabled = true;
                timer.Interval = 1000;
                timer.Start();
            }
            catch {
                
                
                System.Windows.MessageBox.Show("Error while sending/receiving command (DK3).");
            }
        }
    }
}
