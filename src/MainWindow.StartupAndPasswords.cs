/*
 * Sets up the main window and locks its Advanced and Maintenance tabs behind password covers. The
 * constructor copies saved settings into text boxes, creates a one-second timer that starts
 * stopped, and sets each cover from the Password_Disabled setting. After startup the handlers read
 * those text boxes, not the settings: TC_SelectionChanged checks disable_password.Text and
 * Advanced_pw_KeyDown compares against Password.Text. Tab changes put the covers back, and a
 * correct password entered with Return removes one. The class also holds the alarm text table, the
 * query command list, a blocklist of codes, state flags, message strings and warning dialog
 * settings.
 */
using StyleWindow.Properties;
using System;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

namespace StyleWindow
{
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Builds the controls, then loads settings inside a nested try. A failure in
        /// InitializeComponent or the timer setup reaches the outer catch and shows "Initialization
        /// fail". An exception while loading settings is caught by the inner block and ignored, so
        /// the window still opens with only the controls set before the failure.
        /// </summary>
        public MainWindow()
        {
            try
            {
                InitializeComponent();
                // Shows the version value in the current_version label.
                current_version.Content = version;
                // A timer already held by the field is reused; a new WinForms timer is created
                // only when the field is null.
                if (timer == null)
                    timer = new System.Windows.Forms.Timer();
                // The Tick handler is attached before the timer is started, so the first tick
                // already reaches timer_Tick.
                timer.Tick += new System.EventHandler(timer_Tick);
                timer.Interval = 1000; // 1 second interval timer
                // Stop on the next line sets Enabled back to false, so the timer ends up
                // configured but not ticking until other code starts it.
                timer.Enabled = true;
                timer.Stop();

                try
                {
                    // CID_display shows the CID_NUM value as it stands when the window is built.
                    CID_display.Text = CID_NUM;
                    // The Password text box holds the working copy of the Advanced password.
                    // Advanced_pw_KeyDown, Change_Click and Show_Click all use this box rather
                    // than Settings.Default.Password.
                    Password.Text = Settings.Default.Password.ToString();
                    // Convert.ToString on a bool gives "True" or "False". TC_SelectionChanged
                    // compares disable_password.Text with "True" exactly, so this text box carries
                    // the flag as a string for the rest of the session.
                    disable_password.Text = Convert.ToString(Settings.Default.Password_Disabled);
                    // Like disable_password, these boxes hold the saved flags as "True" or "False"
                    // text.
                    cmd_enabled.Text = Convert.ToString(Settings.Default.Cmd_Enabled);
                    disable_CID.Text = Convert.ToString(Settings.Default.dis_CID);
                    // The saved PRF_DT value is shown as text and can be edited in PRF_delay_t.
                    PRF_delay_t.Text = Settings.Default.PRF_DT.ToString();
                    SMR_display.Text = Convert.ToString(Settings.Default.isShowSMR);
                    //hide "Maintenance" and "Advanced" pw windows
                    //if "disable password" checkbox is checked
                    if (Settings.Default.Password_Disabled)
                    {
                        // With passwords disabled, both covers, their hints and their password
                        // boxes are hidden at startup, so both tabs open without a prompt.
                        Advanced_Cover.Visibility = Visibility.Hidden;
                        Advanced_pw_hint.Visibility = Visibility.Hidden;
                        Advanced_pw.Visibility = Visibility.Hidden;
                        Maintenance_Cover.Visibility = Visibility.Hidden;
                        Maintenance_pw_hint.Visibility = Visibility.Hidden;
                        Maintenance_pw.Visibility = Visibility.Hidden;
                    }
                    else
                    {
                        // Otherwise all six controls are made visible, so both tabs start locked
                        // whatever the XAML defaults are.
                        Advanced_Cover.Visibility = Visibility.Visible;
                        Advanced_pw_hint.Visibility = Visibility.Visible;
                        Advanced_pw.Visibility = Visibility.Visible;
                        Maintenance_Cover.Visibility = Visibility.Visible;
                        Maintenance_pw_hint.Visibility = Visibility.Visible;
                        Maintenance_pw.Visibility = Visibility.Visible;
                    }



                    // Cmd_Enabled decides whether the CMD and RES controls accept input, and
                    // LSQW's check state follows the same flag.
                    if (Settings.Default.Cmd_Enabled)
                    {
                        CMD.IsEnabled = true;
                        RES.IsEnabled = true;


                        LSQW.IsChecked = true;
                    }
                    else
                    {
                        // Disabled branch: CMD and RES become read-only and LSQW is unchecked,
                        // which mirrors the enabled branch.
                        CMD.IsEnabled = false;
                        RES.IsEnabled = false;
                        LSQW.IsChecked = false;
                    }


                    //EST_PSN_CB default set to index 0
                    EST_PSN_CB.SelectedIndex = 0;
                    //by default disable all LUT buttons and inputs
                    DisableLUT();
                }
                catch (Exception e)
                {

                }
                
            }
            catch (Exception e)
            {
                // Only failures outside the inner settings block reach here; the window may be
                // partly built when the message is shown.
                System.Windows.MessageBox.Show("Initialization fail");

            }

        }

        /// <summary>
        /// Runs on each selection change in the tab control and locks the tabs again depending on
        /// which tab is selected. The three tab checks are separate ifs, not else-ifs. A tab the
        /// user unlocked stays open while it remains selected, but it is covered again as soon as
        /// another tab is selected. In WPF, SelectionChanged bubbles, so a selector nested inside
        /// TC, such as a combo box, also reaches this handler.
        /// </summary>
        private void TC_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            //bypass pw request when "Disable Password" checkbox in "Control Panel" is checked
            if (disable_password.Text == "True")
            {
                // Even when passwords are disabled, both password boxes are emptied and hidden, so
                // text typed earlier does not remain when passwords are turned back on.
                Advanced_pw.Clear();
                Advanced_Cover.Visibility = Visibility.Hidden;
                Advanced_pw_hint.Visibility = Visibility.Hidden;
                Advanced_pw.Visibility = Visibility.Hidden;

                Maintenance_pw.Clear();
                Maintenance_Cover.Visibility = Visibility.Hidden;
                Maintenance_pw_hint.Visibility = Visibility.Hidden;
                Maintenance_pw.Visibility = Visibility.Hidden;
            }
            else
            {
                //if select text is "Basic", show "Maintenance" and "Advanced" pw windows and clear "Advanced" pw
                if (Basic.IsSelected)
                {
                    // On Basic, both tabs are covered again. Only Advanced_pw is cleared here;
                    // Maintenance_pw keeps any text typed earlier until the Advanced tab is
                    // selected.
                    Advanced_pw.Clear();
                    Advanced_Cover.Visibility = Visibility.Visible;
                    Advanced_pw_hint.Visibility = Visibility.Visible;
                    Advanced_pw.Visibility = Visibility.Visible;

                    Maintenance_Cover.Visibility = Visibility.Visible;
                    Maintenance_pw_hint.Visibility = Visibility.Visible;
                    Maintenance_pw.Visibility = Visibility.Visible;
                }


                //if select text is "Advanced", show and clear "Maintenance" pw window
                if (Advanced.IsSelected)
                {
                    // On Advanced, only the Maintenance cover is restored. The Advanced cover is
                    // left as it was, so after unlocking, the Advanced tab stays open while it is
                    // selected.
                    Maintenance_pw.Clear();
                    Maintenance_Cover.Visibility = Visibility.Visible;
                    Maintenance_pw_hint.Visibility = Visibility.Visible;
                    Maintenance_pw.Visibility = Visibility.Visible;
                }

                //if select text is "Maintenance", show and clear "Advanced" pw window
                if (Maintenance.IsSelected)
                {
                    // On Maintenance, the Advanced tab is locked again and its box cleared.
                    // Example: unlock Advanced, switch to Maintenance, and the Advanced password
                    // has to be entered again.
                    Advanced_pw.Clear();
                    Advanced_Cover.Visibility = Visibility.Visible;
                    Advanced_pw_hint.Visibility = Visibility.Visible;
                    Advanced_pw.Visibility = Visibility.Visible;
                }
            }

        }

        /// <summary>
        /// Checks the Advanced password only when Return is pressed; other keys pass through to the
        /// PasswordBox. string.Equals is an ordinal, case-sensitive comparison, so with
        /// Password.Text "abc", typing "ABC" fails. Because the comparison reads Password.Text, a
        /// change made by Change_Click applies right away.
        /// </summary>
        private void Advanced_pw_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (string.Equals(Advanced_pw.Password, Password.Text))
                {
                    // A match hides the cover, the hint and the box. The typed text stays in
                    // Advanced_pw until the next tab change clears it.
                    Advanced_Cover.Visibility = Visibility.Hidden;
                    Advanced_pw_hint.Visibility = Visibility.Hidden;
                    Advanced_pw.Visibility = Visibility.Hidden;
                }
                else
                {
                    // The wrong entry is selected so that the next keystroke replaces it instead
                    // of adding to it.
                    Advanced_pw.SelectAll();
                    System.Windows.MessageBox.Show("Invalid password.");
                }
            }
        }

        /// <summary>
        /// Changes the Advanced tab's password, the one Advanced_pw_KeyDown compares with the
        /// Password box, and saves it as the Password setting.
        /// </summary>
        private void Change_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Both conditions must hold: Current_pw must equal Password.Text exactly, and
                // New_pw must be non-empty. string.IsNullOrEmpty rejects only "" or null, so a new
                // password of a single space is accepted.
                if (string.Equals(Current_pw.Text, Password.Text) && !string.IsNullOrEmpty(New_pw.Text))
                {
                    // The text box is updated before the save. If Save throws, the catch below
                    // shows "Unable to save setting.", but Password.Text and the in-memory setting
                    // already hold the new value for this session.
                    Password.Text = New_pw.Text;
                    Settings.Default.Password = New_pw.Text;
                    Settings.Default.Save();
                    System.Windows.MessageBox.Show("Password changed.");
                }
                else
                {
                    System.Windows.MessageBox.Show("Invalid password.");
                }
            }
            catch (Exception)
            {
                // Catches failures from Settings.Default.Save, such as a settings file that cannot
                // be written.
                System.Windows.MessageBox.Show("Unable to save setting.");
            }
        }

        /// <summary>
        /// Copies the working password into Current_pw. This both shows it and fills the field that
        /// Change_Click checks, so Show followed by Change needs only a new password.
        /// </summary>
        private void Show_Click(object sender, RoutedEventArgs e)
        {
            Current_pw.Text = Password.Text;
        }

        /// <summary>
        /// Same flow as Advanced_pw_KeyDown, but the password is compared with a fixed literal
        /// instead of the Password box. Change_Click therefore has no effect on the Maintenance
        /// password.
        /// </summary>
        private void Maintenance_pw_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                if (string.Equals(Maintenance_pw.Password, "<maintenance-password>"))
                {
                    // On a match, only the Maintenance controls are hidden; the Advanced cover is
                    // not changed.
                    Maintenance_Cover.Visibility = Visibility.Hidden;
                    Maintenance_pw_hint.Visibility = Visibility.Hidden;
                    Maintenance_pw.Visibility = Visibility.Hidden;
                }
                else
                {
                    Maintenance_pw.SelectAll();
                    System.Windows.MessageBox.Show("Invalid password.");
                }
            }
        }

        
        /// <summary>
        /// Status texts for display. Index 0 is normal, and for codes 1 to 41 the index equals the
        /// code, so sys_state[7] is the ALARM CODE 7 text. The final entry, code 999, sits at index
        /// 42, not 999, so a lookup by code must map 999 to that index. The array holds 43 entries.
        /// </summary>
        private string[] sys_state = new string[] {
                                                    "System state: Normal",
                                                    "System state: ALARM CODE 1 DIODE1_TMP_HIGH",
                                                    "System state: ALARM CODE 2 DIODE1_TMP_LOW",
                                                    "System state: ALARM CODE 3 LASER_HEAD_TMP_HIGH",
                                                    "System state: ALARM CODE 4 LASER_HEAD_TMP_LOW",
                                                    "System state: ALARM CODE 5 ENVIRO_TMP_HIGH",
                                                    "System state: ALARM CODE 6 ENVIRO_TMP_LOW",
                                                    "System state: ALARM CODE 7 INTERLOCK_OPEN",
                                                    "System state: ALARM CODE 8 FIBER_ERROR",
                                                    "System state: ALARM CODE 9 CRYSTAL1_TMP_HIGH",
                                                    "System state: ALARM CODE 10 CRYSTAL1_TMP_LOW",
                                                    "System state: ALARM CODE 11 CRYSTAL2_TMP_HIGH",
                                                    "System state: ALARM CODE 12 CRYSTAL2_TMP_LOW",
                                                    "System state: ALARM CODE 13 DIODE2_TMP_HIGH",
                                                    "System state: ALARM CODE 14 DIODE2_TMP_LOW",
                                                    "System state: ALARM CODE 15 DIODE3_TMP_HIGH",
                                                    "System state: ALARM CODE 16 DIODE3_TMP_LOW",
                                                    "System state: ALARM CODE 17 CRYSTAL3_TMP_HIGH",
                                                    "System state: ALARM CODE 18 CRYSTAL3_TMP_LOW",
                                                    "System state: ALARM CODE 19 CRYSTAL4_TMP_HIGH",
                                                    "System state: ALARM CODE 20 CRYSTAL4_TMP_LOW",
                                                    "System state: ALARM CODE 21 PICKER_COM_ERR",
                                                    "System state: ALARM CODE 22 SEED_COM_ERR",
                                                    "System state: ALARM CODE 23 MODELOCK_LOST_ERR",
                                                    "System state: ALARM CODE 24 EMERGENCY_BTN",
                                                    "System state: ALARM CODE 25 SEED_LIFE_WARN",
                                                    "System state: ALARM CODE 26 PD1_VALUE_ABNORMAL",
                                                    "System state: ALARM CODE 27 DATA LOST",
                                                    "System state: ALARM CODE 28 PD2_VALUE_ABNORMAL",
                                                    "System state: ALARM CODE 29 MOTION_COM_ERR",
                                                    "System state: ALARM CODE 30 OVEN_TEMP_ABNORMAL",
                                                    "System state: ALARM CODE 31 COMBINATION_CMD__PROC_ERR",
                                                    "System state: ALARM CODE 32 SYSTEM_FIRMWARE_MISMATCH",
                                                    "System state: ALARM CODE 33 HARMONIC CRYSTAL LIFETIME REACHED",
                                                    "System state: ALARM CODE 34 OVEN2_TEMP_ABNORMAL",
                                                    "System state: ALARM CODE 35 POWER_ABNORMAL",
                                                    "System state: ALARM CODE 36 HARMONIC CRYSTAL LIFETIME REACHED",
                                                    "System state: ALARM CODE 37 LENS_LIFETIME_REACHED",
                                                    "System state: ALARM CODE 38 LESAR_HEATSINK_TEMP_HIGH",
                                                    "System state: ALARM CODE 39 LESAR_HEATSINK_TEMP_LOW",
                                                    "System state: ALARM CODE 40 RF_HEATSINK_TEMP_HIGH",
                                                    "System state: ALARM CODE 41 RF_HEATSINK_TEMP_LOW",
                                                    "System state: ALARM CODE 999"};




        /// <summary>
        /// Query commands, each written as "?" followed by a three-character code, such as "?PRF".
        /// The codes in blocklist appear here with the "?" prefix.
        /// </summary>
        private string[] full_cmd_list = new string[] {
                                                     "?OKK",
                                                     "?POK",
                                                     "?SOK",
                                                     "?MOK",
                                                     "?CID",
                                                     "?PDD",
                                                     "?WOD",
                                                     "?PRF",
                                                     "?PSN",
                                                     "?ALI",
                                                     "?SLP",
                                                     "?ADC",
                                                     "?STA",
                                                     "?LAT",
                                                     "?PMT",
                                                     "?MCC",
                                                     "?QSW",
                                                     "?SST",
                                                     "?HSM",
                                                     "?RMT",
                                                     "?AO1",
                                                     "?AO2",
                                                     "?AO3",
                                                     "?AOW",
                                                     "?TM0",
                                                     "?TM1",
                                                     "?CC0",
                                                     "?CR0",
                                                     "?SD0",
                                                     "?CC1",
                                                     "?CR1",
                                                     "?SD1",
                                                     "?SMR",
                                                     "?TMS",
                                                     "?TNL",
                                                     "?TNR",
                                                     "?IS1",
                                                     "?IS2",
                                                     "?IS3",
                                                     "?IS4",
                                                     "?ID1",
                                                     "?ID2",
                                                     "?ID3",
                                                     "?ID4",
                                                     "?DI1",
                                                     "?DI2",
                                                     "?DI3",
                                                     "?DI4",
                                                     "?SCA",
                                                     "?SCB",
                                                     "?SCC",
                                                     "?SCD",
                                                     "?SRA",
                                                     "?SRB",
                                                     "?SRC",
                                                     "?SRD",
                                                     "?SHT",
                                                     "?MCS",
                                                     "?GTR",
                                                     "?EOL",
                                                     "?TSB",
                                                     "?QCW",
                                                     "?MOD",
                                                     "?STG",
                                                     "?GDL",
                                                     "?SDL",
                                                     "?MCP",
                                                     "?T1S",
                                                     "?T2S",
                                                     "?T3S",
                                                     "?T4S",
                                                     "?TK1",
                                                     "?TK2",
                                                     "?TK3",
                                                     "?TK4",
                                                     "?TD1",
                                                     "?TD2",
                                                     "?TD3",
                                                     "?TD4",
                                                     "?TP0",
                                                     "?TP1",
                                                     "?TS0",
                                                     "?TS1",
                                                     "?TLA",
                                                     "?TLH",
                                                     "?TEV",
                                                     "?TEH",
                                                     "?ATI",
                                                     "?MTI",
                                                     "?ADX",
                                                     "?IDX",
                                                     "?ASN",
                                                     "?MSN",
                                                     "?MSL",
                                                     "?MSH",
                                                     "?CLA",
                                                     "?CLB",
                                                     "?CLC",
                                                     "?CLD",
                                                     "?PFH",
                                                     "?PFL",
                                                     "?RAO",
                                                     "?TMI",
                                                     "?TMP",
                                                     "?THD",
                                                     "?SMC",
                                                     "?PID",
                                                     "?CFG",
                                                     "?CRS",
                                                     "?CRT",
                                                     "?SCE",
                                                     "?SCM",
                                                     "?SCN",
                                                     "?S11",
                                                     "?SMN",
                                                     "?GPS",
                                                     "?MVU",
                                                     "?MVD",
                                                     "?MVL",
                                                     "?INI",
                                                     "?GTM",
                                                     "?GTN",
                                                     "?GHR",
                                                     "?IMN",
                                                     "?INX",
                                                     "?SCT",
                                                     "?SCK",
                                                     "?CHE",
                                                     "?CHD",
                                                     "?MTH",
                                                     "?MTL",
                                                     "?SEH",
                                                     "?TND",
                                                     "?TNU",
                                                     "?RTH",
                                                     "?HDL",
                                                     "?ATS",
                                                     "?ENM",
                                                     "?M1S",
                                                     "?M2S",
                                                     "?M1P",
                                                     "?M2P",
                                                     "?M1L",
                                                     "?M2L",
                                                     "?M1B",
                                                     "?M2B",
                                                     "?M3P",
                                                     "?M4P",
                                                     "?SP3",
                                                     "?SP4",
                                                     "?EP3",
                                                     "?EP4",
                                                     "?M3S",
                                                     "?M4S",
                                                     "?M3L",
                                                     "?M3R",
                                                     "?M4L",
                                                     "?M4R",
                                                     "?CON",
                                                     "?HOM",
                                                     "?MRP",
                                                     "?SPT",
                                                     "?EPT",
                                                     "?MFD",
                                                     "?MBD",
                                                     "?NOP",
                                                     "?M3B",
                                                     "?M4B",
                                                     "?SCP",
                                                     "?LMP",
                                                     "?SPF",
                                                     "?CKE",
                                                     "?CPF",
                                                     "?CPN",
                                                     "?SID",
                                                     "?LUT",
                                                     "?FIT",
                                                     "?ADX",
                                                     "?PKS",
                                                     "?H3S",
                                                     "?H4S",
                                                     "?HAE",
                                                     "?PDM",
                                                     "?PDS",
                                                     "?TIM",
                                                     "?LFT",
                                                     "?PTL",
                                                     "?CLT",
                                                     "?MCT",
                                                     "?CIG",
                                                     "?LLT",
                                                     "?LIG",
                                                     "?SCL",
                                                     "?SDC",
                                                     "?TDH",
                                                     "?DTM",
                                                     "?WLS",
                                                     "?SME",
                                                     "?SLL",
                                                     "?SMX",
                                                     "?SMY",
                                                     "?RBS"
                                                 };

        /// <summary>
        /// These four flags start as true.
        /// </summary>
        private bool operating_mode_handle = true;
        private bool Indexing_Mode_CB_handle = true;
        private bool Sel_PRF_CB_handle = true;
        private bool Sel_PSN_CB_handle = true;
        /// <summary>
        /// A field initializer cannot read instance members, so warmup_t must be a static or const
        /// member; warmup_count starts from that value.
        /// </summary>
        private int warmup_count = warmup_t;

        /// <summary>
        /// The message fields start as empty strings rather than null, so any comparison or
        /// concatenation on them works before they are first assigned.
        /// </summary>
        private string init_msg = "";
        private string prf_msg = "";
        private string mcs_msg = "";
        private string psn_msg = "";
        private string smr_msg = "";
        private string gtr_eol_msg = "";

        /// <summary>
        /// Like the fields above, normal_msg and alarm_msg start as empty strings.
        /// </summary>
        private string normal_msg = "";
        private string alarm_msg = "";

        
        /// <summary>
        /// Three-character codes without the "?" prefix. Each of the twelve appears in
        /// full_cmd_list with the prefix, for example "PSN" and "?PSN".
        /// </summary>
        private string[] blocklist = new string[] { "MCP", "ID1", "ID2", "ID3", "PSN", "PRF", "SPF", "SID", "SCP", "LUT", "CPF", "CPN" };

        /// <summary>
        /// "\r\n" starts a new line inside the dialog text. This text and sMessageBoxText1 are
        /// meant to be shown with OK/Cancel buttons, so the caller can act on OK and go back on
        /// Cancel.
        /// </summary>
        string sMessageBoxText = "Laser will change to normal mode with full output!\r\n Click OK to continue or click Cancel to return to align mode.";
        string sMessageBoxText1 = "Warning, Low Frequency Operation. Make sure diode currents are adjusted according to test report before dropping PRF.Low frequency operation without dropping diode currents can damage the laser and void the warranty.\r\nClick OK to continue or click Cancel to return to present PRF.";
        string sCaption = "Warning";
        /// <summary>
        /// OKCancel returns MessageBoxResult.OK or Cancel, and closing the dialog from its title
        /// bar counts as Cancel.
        /// </summary>
        MessageBoxButton btnMessageBox = MessageBoxButton.OKCancel;
        /// <summary>
        /// Exclamation is used for the warning dialogs, and finished_icnMessageBox uses the
        /// Asterisk (information) icon.
        /// </summary>
        MessageBoxImage icnMessageBox = System.Windows.MessageBoxImage.Exclamation;
        MessageBoxImage finished_icnMessageBox = System.Windows.MessageBoxImage.Asterisk;

    }

}
