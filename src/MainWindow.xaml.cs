/*
 * Drives a device over a serial line from a WPF window. A timer tick runs a small state machine
 * keyed on status, and each state exchanges short text commands through ProcCMD, which cuts every
 * reply down to at most six characters. Connecting opens the port and starts the tick in the
 * initial state, which repeats the MCH/CID handshake until the device accepts it. It then moves to
 * polling, where a chain of Check methods reads each value into radio buttons, text boxes and the
 * lines of Display. Button and Enter handlers stop the timer, send one command, may switch status
 * to a timed warm-up, shutdown or sleep state, and restart the timer at one second. Replies pass
 * through the shared stemp field and the per-line message fields, which each tick clears first and
 * joins into Display at the end.
 */
using System;
using System.IO.Ports;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Forms;
using System.Text.RegularExpressions;


namespace StyleWindow
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Sent as "CID=" plus this value during the initial-state handshake, unless disable_CID
        /// reads True.
        /// </summary>
        public const string CID_NUM = "300001";

        /// <summary>
        /// Main command port: openPort creates and opens it, ProcCMD uses it for every exchange,
        /// and Open_Click closes it on disconnect.
        /// </summary>
        private System.IO.Ports.SerialPort _serialPort;
        /// <summary>
        /// Second port, used only in state 100 to send an image file and read one result line; that
        /// state closes it once the line is handled.
        /// </summary>
        private System.IO.Ports.SerialPort _serialPortUPG;

        /// <summary>
        /// Set once ProcCMD has shown its communication error box, so only the first failure after
        /// connecting stops the timer and shows the box; Open_Click clears it on each connect.
        /// </summary>
        private bool is_com_err_msg_display;

        public const string version = "Version 11.05.2020 NF4.5 CID: 300001";

        public const int update_speed = 1;

        /// <summary>
        /// Warm-up length in one-second ticks of state 2: ADC_on_Click loads it into warmup_count,
        /// which counts down to 0.
        /// </summary>
        public const int warmup_t = 480;
        /// <summary>
        /// Ticks still left in warm-up when alignment becomes available; with warmup_t at 480, the
        /// first 360 ticks are plain warm-up and the last 120 allow alignment.
        /// </summary>
        public const int align_t = 120;

        public const int initial_state = 0;   //intitialization, checking communication
        public const int operating_state = 1;  //normal operating


        /// <summary>
        /// True from the tick that writes ADC=0 until the 60-tick shutdown ends; while it is true,
        /// AlarmCheck paints a state-0 Display yellow instead of light green.
        /// </summary>
        private bool isShutdown;

        private int isOn;
        /// <summary>
        /// 1 while connected; Open_Click uses it to decide between opening and closing.
        /// </summary>
        private int isOpen;

        /// <summary>
        /// Selects the branch of timer_Tick: 0 and 1 as named above, 2 warm-up countdown, 3
        /// shutdown countdown, 4 waiting out sleep processing, 5 indexing countdown, 100 image
        /// upload.
        /// </summary>
        private int status;

        private int show;

        /// <summary>
        /// Flips on each tick where MCH=1 replies ERROR, so the two Initializing texts alternate.
        /// </summary>
        private int initial_pt;

        /// <summary>
        /// 1 only after the latest ?ADC replied 000001; ADC_on_Click sends ADC=1 only when it is
        /// not 1, and ADC_off_Click starts shutdown only when it is.
        /// </summary>
        private int ADC_ON_flag;

        int c_sesam;
        int n_sesam;

        /// <summary>
        /// Tick counter of state 3: ADC_off_Click sets it to 1 and each tick adds one, so shutdown
        /// ends on the tick where it reaches 60.
        /// </summary>
        int shutdown_cnt;

        /// <summary>
        /// Tick counter of state 5; that state ends on the tick that brings it to 10.
        /// </summary>
        int indexing_time_cnt;


        /// <summary>
        /// Holds the latest reply and is shared by the tick and the handlers, so each reads it
        /// right after its own ProcCMD call.
        /// </summary>
        string stemp;

        /// <summary>
        /// Last value parsed from the PSN box and sent as PSN.
        /// </summary>
        private int psn_num;

        /// <summary>
        /// When 1, the next tick of state 100 sends the image file first and clears the flag, so
        /// the file is written only once.
        /// </summary>
        private int upg_flag;

        private System.Windows.MessageBoxButton finished_MessageBox;



        /// <summary>
        /// Each tick clears the message lines, checks alarms, does the work of the current status,
        /// then redraws Display. The interval a state sets here applies to the next tick.
        /// </summary>
        private void timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // Every line is cleared first, so a line whose check does not run in this state,
                // or whose box is unchecked, shows blank; gtr_eol_msg is not cleared here and
                // keeps its last text.
                init_msg = "";
                prf_msg = "";
                mcs_msg = "";
                psn_msg = "";
                smr_msg = "";

                normal_msg = "";
                alarm_msg = "";

                // Runs before the state's own work on every tick except state 100, so ?STA is read
                // even during warm-up, shutdown and sleep, and an alarm lock can take the controls
                // back from any of them.
                if (status != 100) { AlarmCheck(); }

                switch (status)
                {

                    case initial_state:
                        // The handshake is retried every 2 s until it succeeds; leaving this state
                        // happens only in this branch.
                        timer.Interval = 2000;

                        // ProcCMD cuts replies to six characters, so REMOTE and 000001 compare
                        // whole; PRCERR or any other unknown reply falls through and leaves
                        // init_msg blank.
                        stemp=ProcCMD("MCH=1");

                        if (stemp != "ERROR") { 

                                if (stemp == "REMOTE" || stemp == "000001") {

                                    // When disable_CID reads True the CID exchange is skipped.
                                    // Otherwise the device must answer CID with 000001; any other
                                    // answer keeps status at 0, so both commands are sent again on
                                    // the next tick.
                                    if (disable_CID.Text == "True") {
                                        status = operating_state;
                                        updateAll();
                                        Enable_all();
                                    }
                                    else {
                                        stemp = ProcCMD("CID=" + CID_NUM);
                                        if (stemp == "000001") {
                                            status = operating_state;
                                            updateAll();
                                            Enable_all();
                                        }
                                    }

                                }
                                else if(stemp == "BUSY") {
                                    init_msg = "System is BUSY, please wait...";
                                }

                                
                                
                        }
                        else {
                            // ERROR from MCH=1 makes the text alternate between the two forms on
                            // each 2 s tick, so the line visibly changes while the device keeps
                            // answering ERROR.
                            if (initial_pt == 0) {
                                init_msg = "Initializing...";
                                initial_pt = 1;
                            }
                            else
                            {
                                init_msg = "Initializing";
                                initial_pt = 0;
                            }
                        }

                        break;

                    case operating_state:

                        // interval.Text is in whole seconds: it starts at update_speed and slValue
                        // sets it.
                        timer.Interval = 1000 * int.Parse(interval.Text);
                        normal_msg = "";
                        
                        // The checks run one after another, and each waits for its reply up to the
                        // 2 s ReadTimeout, so a slow device lengthens the whole tick.
                        ADCCheck();   //update 1
                        
                        // SHTCheck runs after ADCCheck, so its ?STG rule has the last word on
                        // whether the shutter buttons stay enabled.
                        SHTCheck();   //update 2
                        SLPCheck();

                        ALICheck();   //update 3
                        
                        PRFCheck();  
                      
                        MCSCheck(); 
                    
                        PSNCheck();
                    
                        // ?SMR is read only when SMR_display reads True; otherwise smr_msg stays
                        // blank from the top of the tick.
                        if (SMR_display.Text == "True") { SMRCheck(); }
                    
                        GTR_EOL_Check();
                       
                        TEVCheck();
                        TLACheck();

                        TD1Check();
                        TD2Check();
                        TD3Check();
                        TD4Check();

                        TK1Check();
                        TK2Check();

                        // AdditionalCheck and IndexingCheck run on every polling tick, whatever
                        // the check boxes say.
                        AdditionalCheck();
                     
                        IndexingCheck();
                      
                        break;

                    case 2:      

                        // Warm-up always ticks at 1 s, so warmup_count counts seconds.
                        timer.Interval = 1000;

                        // The decrement comes first: ADC_on_Click loads 480, so the first tick
                        // shows 479 - 120 = 359 s.
                        warmup_count -= 1;

                        if (warmup_count > align_t) {
                            normal_msg = "Warming up. laser will be available within " + (warmup_count - align_t).ToString() + "s. Please wait. NOTE laser may start output anytime during this process!!!";
                        }


                        // On the one tick where the count equals align_t, neither message is set.
                        // The alignment buttons are unlocked, and the shutter buttons follow ?STG
                        // in the same way as in SHTCheck.
                        if (warmup_count == align_t) {
                            Alignment_on.IsEnabled = true;
                            Alignment_off.IsEnabled = true;


                            stemp = ProcCMD("?STG");
                            if (stemp == "000000")
                            {
                                SHT_on.IsChecked = false;
                                SHT_off.IsChecked = false;
                                SHT_on.IsEnabled = false;
                                SHT_off.IsEnabled = false;


                                Enable_all();
                            }
                            else
                            {

                                SHT_on.IsEnabled = true;
                                SHT_off.IsEnabled = true;


                                Enable_all();
                            }

                        }
                        

                        // In the last 120 ticks the alignment buttons follow ?ALI, and the message
                        // counts the remaining seconds, e.g. 119 on the first of these ticks.
                        if (warmup_count < align_t) { 
                            ALICheck();
                            normal_msg = "Ready for alignment. Full operation will be available in " + (warmup_count).ToString() + "s. Please wait.";
                        }

                        // With 480 loaded, this is the 480th tick, about eight minutes after
                        // ADC=1; the next tick polls normally.
                        if (warmup_count == 0) {
                            status = operating_state;

                        }

                        // warmup_count % 3 != 1 skips every third tick: counting down from 479,
                        // the ticks at 478, 475, 472 and so on do not read ?SMR.
                        if (SMR_display.Text == "True" && warmup_count % 3 != 1) { SMRCheck(); }

                        break;

                    case 3:


                        timer.Interval = 1000;

                        // ADC_off_Click sets shutdown_cnt to 1, so ADC=0 is written on the first
                        // tick of this state only.
                        if (shutdown_cnt == 1) {

                            _serialPort.DiscardOutBuffer();
                            _serialPort.DiscardInBuffer();

                            // Written directly rather than through ProcCMD, so no reply is read
                            // here; the next ProcCMD discards whatever arrived before its own
                            // write.
                            _serialPort.Write("ADC=0"+"\r\n");
                            isShutdown = true;

                        }
                        else if (shutdown_cnt >= 60)
                        {

                            // The count reaches 60 on the 60th tick, which re-enables the controls
                            // and returns to polling; the message on that tick reads 0 s left.
                            Enable_all();
                            isShutdown = false;
                            Display.Background = Brushes.LightGreen;
                            status = operating_state;

                        }
                        // The count still holds its old value here, so the first tick shows 60 - 1
                        // = 59 s left.
                        normal_msg = "Laser is shutting down, Please wait... " + (60 - shutdown_cnt).ToString() + "s left.";
                        shutdown_cnt += 1; 

                        break;

                    case 4:

                        timer.Interval = 1000;

                        // Any reply not starting with BUSY ends sleep processing, ERROR and PRCERR
                        // included. ProcCMD replies are at least four characters long, so
                        // Substring(0, 4) stays in range.
                        stemp = ProcCMD("?SLP");

                        if (stemp.Substring(0, 4) != "BUSY") {
                            Enable_all();
                            status = operating_state;
                        }
                        else
                        {
                            normal_msg = "Sleep mode processing, please wait...";
                        }
                        break;


                    case 5:

                        timer.Interval = 1000;

                        // The counter advances before the message: starting from 0, the first tick
                        // shows 9 s and the tenth shows 0 s and returns to polling.
                        indexing_time_cnt += 1;

                        normal_msg = "Indexing processing will be finished in " + (10-indexing_time_cnt).ToString() + "s. Please wait...";

                        if (indexing_time_cnt == 10) {
                            status = operating_state;
                        }

                        break;


                    // Image upload: AlarmCheck is skipped above, and the interval is left as it
                    // was.
                    case 100:

                        // Clearing the flag first keeps the file from being sent again if another
                        // tick runs in this state.
                        if (upg_flag == 1) {
                            upg_flag = 0;
                            
                            // The whole file is read into memory and written to the upgrade port
                            // in one call; the ReadLine below then waits for the device's first
                            // result line.
                            using (FileStream sr = File.OpenRead(Image.Text))
                            {
                                BinaryReader br = new BinaryReader(sr);

                                //the vairable buf holds the entire image .hex file
                                // the array will flush to the MCU
                                byte[] buf = br.ReadBytes((int)sr.Length);
                            
                                _serialPortUPG.Write(buf, 0, (int)sr.Length);

                            }


                        }


                        try
                        {
                            try
                            {
                                // ReadLine uses the 2 s ReadTimeout set in openPortUPG; a timeout,
                                // or a line shorter than nine characters, throws and is reported
                                // as CONN LOST.
                                stemp = _serialPortUPG.ReadLine().Substring(0, 9);
                            }
                            catch
                            {
                                stemp = "CONN LOST";
                            }


                
                            // Only the first nine characters are compared. Every branch, unknown
                            // text included, closes the upgrade port and stops the timer, so the
                            // first reply line ends the upload and polling does not resume on its
                            // own.
                            if (stemp == "FLASH SUC")
                            {
                                Progress.Text = "FLASH SUCCESS";
                                _serialPortUPG.Close();
                                timer.Stop();
                            }
                            else if (stemp == "CRC ERROR")
                            {
                                Progress.Text = "CRC ERROR";
                                _serialPortUPG.Close();
                                timer.Stop();
                            }
                            else if (stemp == "FLASH ERR")
                            {
                                Progress.Text = "FLASH ERROR";
                                _serialPortUPG.Close();
                                timer.Stop();
                            }
                            else
                            {
                                Progress.Text = stemp;
                                _serialPortUPG.Close();
                                timer.Stop();
                            }

                        }
                        catch (Exception ex)
                        {
                            Progress.Text = "Error during Data receiving process.";
                            _serialPortUPG.Close();
                            timer.Stop();
                        }

                        break;

                        
                }

                // Lines are joined with CRLF; psn_msg and smr_msg share one line, separated by
                // spaces.
                Display.Text = init_msg + "\r\n" + prf_msg + "\r\n" + mcs_msg + "\r\n" + psn_msg + "          " + smr_msg + "\r\n" + gtr_eol_msg + "\r\n" + normal_msg + "\r\n" + alarm_msg;

            }
            catch
            {
                // Any exception that escapes the states, such as int.Parse of a non-numeric
                // interval.Text, lands here. The controls are locked and polling stops until a
                // handler starts the timer again.
                Display.Text = "Communication Error. Please check port connection and make sure com port is valid, then please try to disconnect and reconnect again.";
                Disable_all();
                timer.Stop();

            }
        }


        /// <summary>
        /// The slider snaps to whole seconds from update_speed up, so the polling state always
        /// reads a number of at least one second.
        /// </summary>
        private void slValue_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates toward zero, so a slider value of 3.0 gives "3"; the operating
            // state multiplies this text by 1000 to get the timer interval.
            interval.Text = ((int)slValue.Value).ToString();
        }


        /// <summary>
        /// Creates a new port object on each call, so the IsOpen test is always false and the
        /// settings always apply: 9600 baud, 8 data bits, no parity, one stop bit, no handshake,
        /// and 2 s timeouts for reads and writes.
        /// </summary>
        void openPort(string s)
        {
            _serialPort = new SerialPort(s);
            if (_serialPort.IsOpen == false)
            {
                _serialPort.BaudRate = 9600;
                _serialPort.Parity = Parity.None;
                _serialPort.DataBits = 8;
                _serialPort.StopBits = StopBits.One;
                _serialPort.Handshake = Handshake.None;
                _serialPort.ReadTimeout = 2000;
                _serialPort.WriteTimeout = 2000;



                try
                {
                    // A failed Open leaves the port closed; Open_Click then sees IsOpen false and
                    // stays disconnected, with the reason shown on Display.
                    _serialPort.Open();
                }
                catch (Exception ex)
                {
                    Display.Text = "Open serial port fail! Invalid Port";
                }

            }
        }

        /// <summary>
        /// Uses the same settings as openPort for the upgrade line, except that WriteTimeout is
        /// left at the SerialPort default.
        /// </summary>
        void openPortUPG(string s)
        {
            _serialPortUPG = new SerialPort(s);
            if (_serialPortUPG.IsOpen == false)
            {
                _serialPortUPG.BaudRate = 9600;
                _serialPortUPG.Parity = Parity.None;
                _serialPortUPG.DataBits = 8;
                _serialPortUPG.StopBits = StopBits.One;
                _serialPortUPG.Handshake = Handshake.None;
                _serialPortUPG.ReadTimeout = 2000;


                try
                {
                    // A failure here is reported in a message box, not on Display.
                    _serialPortUPG.Open();
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show("Open serial port for UPG fail! Invalid Port.");
                }

            }
        }


        /// <summary>
        /// Refills CB with the port names the system reports and preselects the first, so
        /// Open_Click has a port without another click; if none is found, CB stays empty and
        /// Open_Click asks for one.
        /// </summary>
        private void Searchbtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                CB.Items.Clear();
                foreach (string port in SerialPort.GetPortNames())
                {
                    CB.Items.Add(port);
                }
                if (CB.Items.Count > 0)
                {
                    CB.SelectedIndex = 0;
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Unable to search serial ports.");
            }
        }

        /// <summary>
        /// Connects to the port chosen in CB and lets timer_Tick start with the handshake, or, when
        /// connected, stops polling and closes the port. isOpen holds which.
        /// </summary>
        private void Open_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The timer is stopped in both branches, and only a successful open restarts it.
                timer.Stop();

                if (isOpen == 0)
                {
                    if (CB.SelectedItem == null)
                    {
                        System.Windows.MessageBox.Show("Please select a COM port.");
                        return;
                    }

                    openPort(CB.SelectedItem.ToString());
                    if (_serialPort.IsOpen)
                    {
                        isOpen = 1;
                        // Clearing the flag lets ProcCMD show its error box again for this
                        // connection, and status 0 makes the handshake run anew on each connect.
                        is_com_err_msg_display = false;
                        status = initial_state;
                        Indicator_name.Content = "Connected: " + CB.SelectedItem.ToString();
                        Indicator_pic.Background = Brushes.LightGreen;

                        // The first tick comes after 1 s; the initial state then sets 2 s.
                        timer.Interval = 1000;
                        timer.Start();
                    }
                }
                else
                {
                    // Disconnect does not restart the timer, so no tick uses the closed port.
                    _serialPort.Close();
                    isOpen = 0;
                    Disable_all();
                    Indicator_name.Content = "Disconnected";
                    Indicator_pic.Background = Brushes.Red;
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Error while opening or closing the serial port.");
            }
        }


        /// <summary>
        /// Performs one blocking request and reply on _serialPort. The result is always BUSY,
        /// ERROR, PRCERR, or the first six characters of the reply line.
        /// </summary>
        private string ProcCMD(string cmd)
        {
            string reply;
            try
            {
                // Both buffers are emptied first, so a late or unread reply to an earlier command,
                // such as the ADC=0 written by the shutdown state, is not taken as the answer to
                // this one.
                _serialPort.DiscardOutBuffer();
                _serialPort.DiscardInBuffer();

                _serialPort.Write(cmd + "\r\n");

                // ReadLine waits up to the 2 s ReadTimeout for the line end. The six-character cut
                // below also drops a trailing carriage return, so 000001 followed by CR becomes
                // 000001.
                reply = _serialPort.ReadLine();

                // A reply under four characters, or one under six that starts with neither BUSY
                // nor ERROR, throws in Substring and is handled like a timeout.
                if (reply.Substring(0, 4) == "BUSY")
                {
                    reply = "BUSY";
                }
                else if (reply.Substring(0, 5) == "ERROR")
                {
                    reply = "ERROR";
                }
                else
                {
                    reply=reply.Substring(0, 6);
                }

            }
            catch
            {
                // Only the first failure after connecting stops the timer and shows the box. The
                // timer is stopped before the modal box so no tick runs while it is open, and
                // nothing here restarts it. Later failures only return PRCERR, which callers treat
                // as an error reply.
                reply = "PRCERR";
                if (!is_com_err_msg_display) {
                    is_com_err_msg_display = true;
                    timer.Stop();
                    System.Windows.MessageBox.Show("Communication error while processing command " + cmd + ". Please check RS232 cable connection. Try to disconnect and connect again after error is cleared.");   
                }
            }



            return reply;
        }


        /// <summary>
        /// Reads ?STA, shows its text in alarm_msg and sets the Display colour: light green for
        /// state 0, or yellow during shutdown; pink, with the controls locked, for a non-zero state
        /// read twice.
        /// </summary>
        private void AlarmCheck()
        {
            int sta = 999999;
            int second_sta=0;

            try
            {
                // BUSY, ERROR and PRCERR do not parse, so a busy or failed exchange shows
                // UNDEFINED_ERROR instead of a state text. sys_state is indexed by the parsed
                // number, e.g. 000003 gives entry 3.
                if (int.TryParse(ProcCMD("?STA"), out sta))
                {
                    alarm_msg = sys_state[sta];


                    if (sta == 0)
                    {
                        // Pink marks the alarm lock set below; the first 0 after it unlocks the
                        // Operator controls and disables Reset again.
                        if (Display.Background == Brushes.Pink) { Enable_all(); Reset.IsEnabled = false; }

                        if (isShutdown)
                        {
                            Display.Background = Brushes.Yellow;
                        }
                        else
                        {
                            Display.Background = Brushes.LightGreen;
                        }

                    }
                    else
                    {
                        // A non-zero state must be read twice in a row before the panel locks. If
                        // the second read fails to parse, second_sta stays 0, so the panel never
                        // locks on it.
                        int.TryParse(ProcCMD("?STA"), out second_sta);

                        // A matching pair locks the panel again on every tick it repeats. A
                        // mismatched pair leaves the controls as they are, but alarm_msg still
                        // shows the first read.
                        if (sta == second_sta)
                        {
                            Display.Background = Brushes.Pink;
                            Reset.IsEnabled = true;
                            Disable_all();
                        }

                    }
                }
                else
                {
                    alarm_msg = "System state: UNDEFINED_ERROR";
                }
            }
            catch
            {
                // Any other exception, including one from the sys_state lookup, gives this text.
                alarm_msg = "System state: UNKNOWN_ERROR";
            }

        }

        /// <summary>
        /// Locks the Operator's device controls. Reset, CMD and RES are left to AlarmCheck and the
        /// Cmd_Enabled setting.
        /// </summary>
        private void Disable_all()
        {
            ADC_on.IsEnabled = false;
            ADC_off.IsEnabled = false;
            Alignment_on.IsEnabled = false;
            Alignment_off.IsEnabled = false;
            SHT_on.IsEnabled = false;
            SHT_off.IsEnabled = false;
            Sleep_on.IsEnabled = false;
            Sleep_off.IsEnabled = false;
            PRF.IsEnabled = false;
            MCS.IsEnabled = false;
            PSN.IsEnabled = false;
            operating_mode.IsEnabled = false;
        }

        /// <summary>
        /// Alignment, shutter and sleep are not unlocked here: ADCCheck and the warm-up state own
        /// them.
        /// </summary>
        private void Enable_all()
        {
            ADC_on.IsEnabled = true;
            ADC_off.IsEnabled = true;
            PRF.IsEnabled = true;
            MCS.IsEnabled = true;
            PSN.IsEnabled = true;
            operating_mode.IsEnabled = true;
        }

        /// <summary>
        /// Enabled only in the alarm lock. The next AlarmCheck that reads 0 unlocks the panel.
        /// </summary>
        private void Reset_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                // The reply goes to RES only; the panel is unlocked by the next tick's AlarmCheck,
                // not here.
                RES.Text = ProcCMD("RST=1");
                timer.Interval = 1000;
                timer.Start();
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command RST=1.");
            }
        }

        /// <summary>
        /// Marks typed input as handled, so it is not inserted, whenever it contains any non-digit;
        /// e.g. "7" passes, while "7a" or "-" is dropped.
        /// </summary>
        private void NumberValidationTextBox(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            Regex regex = new Regex("[^0-9]+");
            e.Handled = regex.IsMatch(e.Text);
        }


        /// <summary>
        /// Input comes from ProcCMD, so an error reply is already reduced to "ERROR". BUSY and a
        /// failed exchange's PRCERR carry no value either and count as errors. The NO check covers
        /// six-character replies that begin with NO.
        /// </summary>
        private bool isError(string s)
        {
            if (s == "BUSY" || s == "PRCERR" || s.Substring(0, 5) == "ERROR" || s.Substring(0, 2) == "NO")
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Reads ?ADC and sets ADC_ON_flag, which both ADC click handlers consult.
        /// </summary>
        private void ADCCheck()
        {
            try
            {
                stemp = ProcCMD("?ADC");
                if (stemp == "000001")
                {
                    // The on reply unlocks the alignment, shutter and sleep buttons. Nothing here
                    // locks them again on 000000; that is left to Disable_all and to SHTCheck for
                    // the shutter.
                    ADC_on.IsChecked = true;

                    Alignment_on.IsEnabled = true;
                    Alignment_off.IsEnabled = true;

                    SHT_on.IsEnabled = true;
                    SHT_off.IsEnabled = true;


                    Sleep_on.IsEnabled = true;
                    Sleep_off.IsEnabled = true;
                    ADC_ON_flag = 1;

                } else if (stemp == "000000")
                {
                    ADC_off.IsChecked = true;

                    ADC_ON_flag = 0;
                }
                else
                {
                    // BUSY, ERROR, PRCERR or any other reply clears both buttons and the flag, so
                    // ADC_off_Click does nothing until a later tick reads 000001 again.
                    ADC_on.IsChecked = false;
                    ADC_off.IsChecked = false;

                    ADC_ON_flag = 0;
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ?ADC.");
            }
        }


        /// <summary>
        /// Laser on. ADC=1 is sent only while ADCCheck reports the laser off; an accepted reply
        /// starts the warm-up countdown of state 2.
        /// </summary>
        private void ADC_on_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();

                if (ADC_ON_flag != 1)
                {
                    stemp = ProcCMD("ADC=1");
                    RES.Text = stemp;
                    // On BUSY, ERROR, PRCERR or a reply starting with NO, status is unchanged and
                    // RES shows the reply.
                    if (stemp != "BUSY" && !isError(stemp))
                    {
                        Disable_all();
                        // warmup_t of 480 at one tick per second gives 360 s of warm-up, then 120
                        // s with alignment available, before polling resumes.
                        warmup_count = warmup_t;
                        status = 2;
                    }
                }

                timer.Interval = 1000;
                timer.Start();
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ADC=1.");
            }
        }

        /// <summary>
        /// Laser off. State 3 writes ADC=0 itself on its first tick and counts the 60 s down.
        /// </summary>
        private void ADC_off_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();

                // Without a confirmed on state, the click only restarts the timer.
                if (ADC_ON_flag == 1)
                {
                    Disable_all();
                    shutdown_cnt = 1;
                    status = 3;
                }

                timer.Interval = 1000;
                timer.Start();
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ADC=0.");
            }
        }


        private void SHTCheck()
        {
            try
            {
                // A ?STG reply of 000000 locks and clears the shutter buttons. Any other reply,
                // errors included, unlocks them and reads ?SHT.
                stemp = ProcCMD("?STG");
                if (stemp == "000000")
                {
                    SHT_on.IsChecked = false;
                    SHT_off.IsChecked = false;
                    SHT_on.IsEnabled = false;
                    SHT_off.IsEnabled = false;
                }
                else
                {
                    SHT_on.IsEnabled = true;
                    SHT_off.IsEnabled = true;

                    stemp = ProcCMD("?SHT");
                    if (stemp == "000001")
                    {
                        SHT_on.IsChecked = true;
                    }
                    else if (stemp == "000000")
                    {
                        SHT_off.IsChecked = true;
                    }
                    else
                    {
                        SHT_on.IsChecked = false;
                        SHT_off.IsChecked = false;
                    }
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ?SHT.");
            }
        }


        /// <summary>
        /// Sends SHT=1 and shows the reply in RES. Restarting the timer at 1 s makes the next tick,
        /// which reads the shutter state back, come one second after the command; the same pattern
        /// holds for the other single-command handlers.
        /// </summary>
        private void SHT_on_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                RES.Text = ProcCMD("SHT=1");
                timer.Interval = 1000;
                timer.Start();
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command SHT=1.");
            }
        }

        private void SHT_off_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                RES.Text = ProcCMD("SHT=0");
                timer.Interval = 1000;
                timer.Start();
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command SHT=0.");
            }
        }


        /// <summary>
        /// Mirrors ?SLP into the sleep buttons: 000001 checks Sleep_on, 000000 checks Sleep_off,
        /// and any other reply clears both.
        /// </summary>
        private void SLPCheck()
        {
            try
            {
                stemp = ProcCMD("?SLP");
                if (stemp == "000001")
                {
                    Sleep_on.IsChecked = true;

                }
                else if (stemp == "000000")
                {
                    Sleep_off.IsChecked = true;

                }
                else
                {
                    Sleep_on.IsChecked = false;
                    Sleep_off.IsChecked = false;
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ?SLP.");
            }
        }


        /// <summary>
        /// State 4 polls ?SLP until it is no longer BUSY, then enables the panel again.
        /// </summary>
        private void Sleep_on_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                RES.Text = ProcCMD("SLP=1");
                // The panel is locked and state 4 is entered whatever the reply, even an error.
                Disable_all();
                status = 4;
                timer.Interval = 1000;
                timer.Start();
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command SLP=1.");
            }
        }

        private void Sleep_off_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                RES.Text = ProcCMD("SLP=0");
                Disable_all();
                status = 4;
                timer.Interval = 1000;
                timer.Start();
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command SLP=0.");
            }
        }


        /// <summary>
        /// Uses the same mapping as SLPCheck, for ?ALI and the alignment buttons; it is also called
        /// on each tick of the last 120 s of warm-up.
        /// </summary>
        private void ALICheck()
        {
            try
            {
                stemp = ProcCMD("?ALI");
                if (stemp == "000001")
                {
                    Alignment_on.IsChecked = true;

                }
                else if (stemp == "000000")
                {
                    Alignment_off.IsChecked = true;

                }
                else
                {
                    Alignment_on.IsChecked = false;
                    Alignment_off.IsChecked = false;
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ?ALI.");
            }
        }


        private void Alignment_on_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                RES.Text = ProcCMD("ALI=1");
                timer.Interval = 1000;
                timer.Start();
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ALI=1.");
            }
        }

        /// <summary>
        /// Leaving alignment gives full output, so the warning comes first. Cancel returns to align
        /// mode and sends nothing.
        /// </summary>
        private void Alignment_off_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                if (System.Windows.MessageBox.Show(sMessageBoxText, sCaption, btnMessageBox, icnMessageBox) == MessageBoxResult.OK)
                {
                    RES.Text = ProcCMD("ALI=0");
                }
                else
                {
                    Alignment_on.IsChecked = true;
                }
                timer.Interval = 1000;
                timer.Start();
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ALI=0.");
            }
        }


        /// <summary>
        /// Shows the first four characters of ?CPF followed by KHz on the prf_msg line, e.g. a
        /// reply of 012000 reads 0120KHz. An unchecked PRF_cb leaves the line blank and clears the
        /// PRF entry box on every tick.
        /// </summary>
        private void PRFCheck()
        {
            try
            {
                if (PRF_cb.IsChecked == true)
                {
                    stemp = ProcCMD("?CPF");
                    string s = "";
                    if (isError(stemp))
                    {
                        s = "ERROR";
                    }
                    else
                    {
                        s = stemp.Substring(0, 4) + "KHz";
                    }
                    prf_msg = "Repetition Rate: " + s;
                }
                else
                {
                    PRF.Clear();
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ?PRF.");
            }
        }
        

        /// <summary>
        /// Enter sends the typed rate. A rate below the present one (?CPF) is sent only after the
        /// low-frequency warning is accepted; Cancel keeps the present rate.
        /// </summary>
        private void PRF_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    timer.Stop();

                    int i = 0;
                    if (int.TryParse(PRF.Text, out i))
                    {
                        int present = 0;
                        // If ?CPF does not parse, present stays 0 and any typed rate is sent
                        // without the warning. With a present rate of 1000, typing 500 asks first,
                        // while typing 1000 does not.
                        int.TryParse(ProcCMD("?CPF"), out present);
                        // The || short-circuits, so the warning box appears only for a lower rate.
                        if (i >= present || System.Windows.MessageBox.Show(sMessageBoxText1, sCaption, btnMessageBox, icnMessageBox) == MessageBoxResult.OK)
                        {
                            RES.Text = ProcCMD("PRF=" + i.ToString());
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Please enter a PRF value");
                    }

                    timer.Interval = 1000;
                    timer.Start();
                }
                catch
                {
                    System.Windows.MessageBox.Show("Communication error while processing command PRF.");
                }
            }
        }


        /// <summary>
        /// Shows the last four of the six reply characters, e.g. 001234 as 1234. An unchecked
        /// MCS_cb clears the MCS entry box on every tick.
        /// </summary>
        private void MCSCheck()
        {
            try
            {
                if (MCS_cb.IsChecked == true)
                {
                    stemp = ProcCMD("?MCS");
                    string s = "";
                    if (isError(stemp))
                    {
                        s = "ERROR";
                    }
                    else
                    {
                        s = stemp.Substring(2, 4);
                    }
                    mcs_msg = "Power Factor: " + s;
                }
                else
                {
                    MCS.Clear();
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ?MCS.");
            }
        }
        

        private void MCS_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    timer.Stop();
                    // The typed text is sent without checking, so an empty box sends MCS= with
                    // nothing after it.
                    RES.Text = ProcCMD("MCS=" + MCS.Text);
                    timer.Interval = 1000;
                    timer.Start();
                }
                catch
                {
                    System.Windows.MessageBox.Show("Communication error while processing command MCS.");
                }
            }
        }


        /// <summary>
        /// Shows the last two characters of ?CPN, e.g. 000012 as 12; an unchecked PSN_cb clears the
        /// PSN entry box on every tick.
        /// </summary>
        private void PSNCheck()
        {
            try
            {
                if (PSN_cb.IsChecked == true)
                {
                    stemp = ProcCMD("?CPN");
                    string s = "";
                    if (isError(stemp))
                    {
                        s = "ERROR";
                    }
                    else
                    {
                        s = stemp.Substring(4, 2);
                    }
                    psn_msg = "Pulse Number: " + s;
                }
                else
                {
                    PSN.Clear();
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ?PSN.");
            }
        }


        private void PSN_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    timer.Stop();

                    // A non-number, an empty box or a value too large for int fails TryParse and
                    // shows the range message; nothing is sent then.
                    if (int.TryParse(PSN.Text, out psn_num))
                    {
                        stemp = ProcCMD("PSN=" + psn_num.ToString());
                        // BUSY gets a message box as well as showing in RES.
                        if (stemp == "BUSY")
                        {
                            System.Windows.MessageBox.Show("System is busy.");
                        }
                        RES.Text = stemp;
                    }
                    else
                    {
                        System.Windows.MessageBox.Show("Setting out of range.");
                    }

                    timer.Interval = 1000;
                    timer.Start();
                }
                catch
                {
                    System.Windows.MessageBox.Show("Communication error while processing command PSN.");
                }
            }
        }


        /// <summary>
        /// Called from polling only when SMR_display reads True, and on two of every three warm-up
        /// ticks. It shows the last two reply characters on the line shared with the pulse number.
        /// </summary>
        private void SMRCheck()
        {
            try
            {
                stemp = ProcCMD("?SMR");
                string s = "";
                if (isError(stemp))
                {
                    s = "ERROR";
                }
                else
                {
                    s = stemp.Substring(4, 2);
                }
                smr_msg = "SMR: " + s;
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ?SMR.");
            }
        }


        /// <summary>
        /// ?GTR and ?EOL share one Display line, each under its name.
        /// </summary>
        private void GTR_EOL_Check()
        {
            try
            {
                string s = "";
                stemp = ProcCMD("?GTR");
                if (isError(stemp))
                {
                    s = "GTR: ERROR";
                }
                else
                {
                    // Non-error replies are shown in full, as the six characters ProcCMD keeps.
                    s = "GTR: " + stemp;
                }

                stemp = ProcCMD("?EOL");
                if (isError(stemp))
                {
                    s = s + "          EOL: ERROR";
                }
                else
                {
                    s = s + "          EOL: " + stemp;
                }
                gtr_eol_msg = s;
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ?GTR/?EOL.");
            }
        }


        /// <summary>
        /// Reads ?TEV into TEV as a number with one decimal. The last three characters must parse
        /// as an int and are shown with a point before the last one, e.g. 000253 as 25.3; the first
        /// three characters are dropped.
        /// </summary>
        private void TEVCheck()
        {

            try
            {
                if (TEV_cb.IsChecked == true)
                {
                    stemp = ProcCMD("?TEV");
                    if (isError(stemp))
                    {
                        TEV.Text = "ERROR";                                          
                    }
                    else
                    {
                        int tv= 0;
                        // The parse only checks that the characters form a number; its value is
                        // not used.
                        if (int.TryParse(stemp.Substring(3, 3), out tv))
                        {
                            TEV.Text = stemp.Substring(3, 2) + "." + stemp.Substring(5, 1);
                        }
                        else
                        {
                            TEV.Text = "ERROR";
                        }

                    }
                }
                else
                {
                    TEV.Clear();
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ?TEV.");
            }

        }


        /// <summary>
        /// Uses the same decoding as TEVCheck, for ?TLA into TLA.
        /// </summary>
        private void TLACheck()
        {

            try
            {
                if (TLA_cb.IsChecked == true)
                {
                    stemp = ProcCMD("?TLA");
                    if (isError(stemp))
                    {
                        TLA.Text = "ERROR";
                    }
                    else
                    {
                        int tv = 0;
                        if (int.TryParse(stemp.Substring(3, 3), out tv))
                        {
                            TLA.Text = stemp.Substring(3, 2) + "." + stemp.Substring(5, 1);
                        }
                        else
                        {
                            TLA.Text = "ERROR";
                        }

                    }
                }
                else
                {
                    TLA.Clear();
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ?TLA.");
            }

        }


        /// <summary>
        /// Uses the same decoding as TEVCheck, for ?TD1 into TD1.
        /// </summary>
        private void TD1Check()
        {

            try
            {
                if (TD1_cb.IsChecked == true)
                {
                    stemp = ProcCMD("?TD1");
                    if (isError(stemp))
                    {
                        TD1.Text = "ERROR";
                    }
                    else
                    {
                        int tv = 0;
                        if (int.TryParse(stemp.Substring(3, 3), out tv))
                        {
                            TD1.Text = stemp.Substring(3, 2) + "." + stemp.Substring(5, 1);
                        }
                        else
                        {
                            TD1.Text = "ERROR";
                        }

                    }
                }
                else
                {
                    TD1.Clear();
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ?TD1.");
            }

        }


        /// <summary>
        /// Uses the same decoding as TEVCheck, for ?TD2 into TD2.
        /// </summary>
        private void TD2Check()
        {

            try
            {
                if (TD2_cb.IsChecked == true)
                {
                    stemp = ProcCMD("?TD2");
                    if (isError(stemp))
                    {
                        TD2.Text = "ERROR";
                    }
                    else
                    {
                        int tv = 0;
                        if (int.TryParse(stemp.Substring(3, 3), out tv))
                        {
                            TD2.Text = stemp.Substring(3, 2) + "." + stemp.Substring(5, 1);
                        }
                        else
                        {
                            TD2.Text = "ERROR";
                        }

                    }
                }
                else
                {
                    TD2.Clear();
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ?TD2.");
            }

        }


        /// <summary>
        /// Uses the same decoding as TEVCheck, for ?TD3 into TD3.
        /// </summary>
        private void TD3Check()
        {

            try
            {
                if (TD3_cb.IsChecked == true)
                {
                    stemp = ProcCMD("?TD3");
                    if (isError(stemp))
                    {
                        TD3.Text = "ERROR";
                    }
                    else
                    {
                        int tv = 0;
                        if (int.TryParse(stemp.Substring(3, 3), out tv))
                        {
                            TD3.Text = stemp.Substring(3, 2) + "." + stemp.Substring(5, 1);
                        }
                        else
                        {
                            TD3.Text = "ERROR";
                        }

                    }
                }
                else
                {
                    TD3.Clear();
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ?TD3.");
            }

        }


        /// <summary>
        /// Uses the same decoding as TEVCheck, for ?TD4 into TD4.
        /// </summary>
        private void TD4Check()
        {

            try
            {
                if (TD4_cb.IsChecked == true)
                {
                    stemp = ProcCMD("?TD4");
                    if (isError(stemp))
                    {
                        TD4.Text = "ERROR";
                    }
                    else
                    {
                        int tv = 0;
                        if (int.TryParse(stemp.Substring(3, 3), out tv))
                        {
                            TD4.Text = stemp.Substring(3, 2) + "." + stemp.Substring(5, 1);
                        }
                        else
                        {
                            TD4.Text = "ERROR";
                        }

                    }
                }
                else
                {
                    TD4.Clear();
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ?TD4.");
            }

        }


        /// <summary>
        /// Uses the same decoding as TEVCheck for ?TK1 and adds the raw ?T1S reply in T1S; T1S is
        /// also cleared when TK1_cb is unchecked.
        /// </summary>
        private void TK1Check()
        {

            try
            {
                if (TK1_cb.IsChecked == true)
                {
                    stemp = ProcCMD("?TK1");
                    if (isError(stemp))
                    {
                        TK1.Text = "ERROR";
                    }
                    else
                    {
                        int tv = 0;
                        if (int.TryParse(stemp.Substring(3, 3), out tv))
                        {
                            TK1.Text = stemp.Substring(3, 2) + "." + stemp.Substring(5, 1);
                        }
                        else
                        {
                            TK1.Text = "ERROR";
                        }

                    }

                    // The set point is shown as the digits replied, so the step buttons can
                    // step it.
                    T1S.Text = ProcCMD("?T1S");
                }
                else
                {
                    TK1.Clear();
                    T1S.Clear();
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ?TK1.");
            }

        }


        /// <summary>
        /// Works as TK1Check does, for ?TK2 and the ?T2S set point in T2S.
        /// </summary>
        private void TK2Check()
        {

            try
            {
                if (TK2_cb.IsChecked == true)
                {
                    stemp = ProcCMD("?TK2");
                    if (isError(stemp))
                    {
                        TK2.Text = "ERROR";
                    }
                    else
                    {
                        int tv = 0;
                        if (int.TryParse(stemp.Substring(3, 3), out tv))
                        {
                            TK2.Text = stemp.Substring(3, 2) + "." + stemp.Substring(5, 1);
                        }
                        else
                        {
                            TK2.Text = "ERROR";
                        }

                    }

                    // Error replies such as ERROR or PRCERR appear in T2S exactly as returned.
                    T2S.Text = ProcCMD("?T2S");
                }
                else
                {
                    TK2.Clear();
                    T2S.Clear();
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ?TK2.");
            }

        }


        /// <summary>
        /// The Engineer's monitor boxes: the actual currents ?IS1 to ?IS4 and the feedbacks ?DI1 to
        /// ?DI4, as replied.
        /// </summary>
        private void AdditionalCheck()
        {
            try
            {
                // These eight exchanges run on every polling tick, with no check box to turn them
                // off. A failed one shows PRCERR in its box, since ProcCMD catches the failure
                // itself.
                Mon1.Text = ProcCMD("?IS1");
                Mon2.Text = ProcCMD("?IS2");
                Mon3.Text = ProcCMD("?IS3");
                Mon4.Text = ProcCMD("?IS4");

                FB1.Text = ProcCMD("?DI1");
                FB2.Text = ProcCMD("?DI2");
                FB3.Text = ProcCMD("?DI3");
                FB4.Text = ProcCMD("?DI4");
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ?IS1 to ?DI4.");
            }
        }


        /// <summary>
        /// Keeps the indexing mode combo on the device's ?ADX. Setting the selection from code does
        /// not raise DropDownClosed, and the combo is left alone while the user has it open.
        /// </summary>
        private void IndexingCheck()
        {
            try
            {
                // A reply such as 000002 parses to 2 and selects the third item. ERROR, BUSY or
                // PRCERR fail the parse and leave the selection as it is.
                stemp = ProcCMD("?ADX");
                int i = 0;
                if (!Indexing_Mode_CB.IsDropDownOpen && int.TryParse(stemp, out i))
                {
                    Indexing_Mode_CB.SelectedIndex = i;
                }
            }
            catch
            {
                System.Windows.MessageBox.Show("Communication error while processing command ?ADX.");
            }
        }
    }
}
