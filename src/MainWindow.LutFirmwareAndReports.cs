/*
 * Runs the device's lookup-table page, the PSN row loads, the estimate queries, the text reports,
 * the two command lines and the firmware serial link for MainWindow. Most handlers stop the shared
 * polling timer and exchange text commands through ProcCMD, overwriting the shared stemp, and then
 * restart the timer, mostly at 1000 ms, so polling does not interleave with the exchange. LUT
 * entries are read with LUT=700 plus an address. They are written by first sending LUT=600 plus
 * the start address and then LUT=9 plus five digits, and each PRF owns a 44-entry block. The
 * report and LUT text files begin with a timestamp line, which the loaders skip, and hold one
 * entry per line after it. Firmware actions go through _serialPortUPG, opened by openPortUPG,
 * instead of ProcCMD; they discard both buffers before each write and read one reply line.
 */
using System;
using System.Linq;
using System.Text;
using System.Net.Sockets;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.IO;
using System.IO.Ports;
using System.Windows.Forms;
using System.Windows.Threading;

using System.Resources;

namespace StyleWindow
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Sends SID=500000 and then SCP=1 while polling is paused, then refreshes the LUT display
        /// through ReadLUT. An ERROR reply to either command only shows a message; the second
        /// command and ReadLUT still run. Each reply is checked on its first five characters, so a
        /// reply shorter than five characters throws and ends in the catch's generic message.
        /// </summary>
        private void Save_LUT_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                
                stemp = ProcCMD("SID=500000");
                if (stemp.Substring(0, 5) == "ERROR")
                {
                    System.Windows.MessageBox.Show("ERROR returns while sending SID.");
                }
                stemp = ProcCMD("SCP=1");
                if (stemp.Substring(0, 5) == "ERROR")
                {
                    System.Windows.MessageBox.Show("ERROR returns while sending SCP");
                }
                // ReadLUT runs only after both commands, so the table shown is the one read back
                // after SCP=1.
                ReadLUT();
                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {

                System.Windows.MessageBox.Show("Fail to issue command while save LUT.");
            }
        }

        /// <summary>
        /// Copies the four values of the current PRF's first PSN slot into the nine slots after it.
        /// ?SPF gives the PRF index ct, and the block's data starts at th = ct * 44 + 4. The values
        /// at th to th+3 are read and zero-padded to five digits, a write is opened at th+4, and 36
        /// LUT=9 writes follow. For ct = 2, th is 92, addresses 092 to 095 are read and the write
        /// opens at 096.
        /// </summary>
        private void CopyRow1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                //note starting data = 700000+current PRF: can be ?SPF for ?/write/read, SPF is range from 0-11
                //SPF = 206 means prf is not in LUT: use default
                stemp = ProcCMD("?SPF");
                int ct;
                // A reply that does not parse leaves ct at 0, so the copy then works on PRF block
                // 0 instead of stopping.
                int.TryParse(stemp, out ct);
                if (ct == 206)
                {
                    System.Windows.MessageBox.Show("Current PRF is not in LUT");
                    timer.Interval = 1000;
                    timer.Start();
                    return;
                }

                int th;
                //starting data = 700000+current PRF: can be ?SPF for ?/write/read
                th = ct * 44 + 4;// th represent the start index of current prf. each time we load 1 prf setting. (can contain 11 prf) 
                                 //1 prf can contain 10 psn,  but each psn takes 4 data: we use 4 of the data or discard 11th and 12th

                // read 4 data and save in 4 register
                // Entry addresses are always three digits, for example 4 becomes "004" and is sent
                // as LUT=700004. The highest address, 11 * 44 + 43 = 527, still fits in three
                // digits.
                stemp = ProcCMD("LUT=700" + th.ToString().PadLeft(3, '0'));
                // A reply that is not a number parses to 0 and is sent as 00000; a reply of 123
                // becomes 00123, so values up to 99999 always go out as exactly five digits.
                int temp1; int.TryParse(stemp, out temp1);
                string g0 = temp1.ToString().PadLeft(5, '0');
                stemp = ProcCMD("LUT=700" + (th + 1).ToString().PadLeft(3, '0'));
                int.TryParse(stemp, out temp1);
                string g1 = temp1.ToString().PadLeft(5, '0');
                stemp = ProcCMD("LUT=700" + (th + 2).ToString().PadLeft(3, '0'));
                int.TryParse(stemp, out temp1);
                string g2 = temp1.ToString().PadLeft(5, '0');
                stemp = ProcCMD("LUT=700" + (th + 3).ToString().PadLeft(3, '0'));
                int.TryParse(stemp, out temp1);
                string g3 = temp1.ToString().PadLeft(5, '0');

                // tell system 4 loops to write 
                // note format: LUT=600+ write address (three digits begin with 0)
                stemp = ProcCMD("LUT=600" + (th + 4).ToString().PadLeft(3, '0'));
                // still in LUT mode: 
                // just send 36 command (4 for loop * 9 psn ) each time send a five-digit data: 
                // note format: LUT=9+5 digit
                th = th + 4;
                // r runs from 4 to 39, which is 36 passes, and r % 4 picks the value, so the order
                // sent is g0, g1, g2, g3 repeated nine times.
                for (int r = 4; r < 40; r++)
                {
                    switch (r % 4)
                    {
                        case 0:
                            stemp = ProcCMD("LUT=9" + g0);
                            break;
                        case 1:
                            stemp = ProcCMD("LUT=9" + g1);
                            break;
                        case 2:
                            stemp = ProcCMD("LUT=9" + g2);
                            break;
                        case 3:
                            stemp = ProcCMD("LUT=9" + g3);
                            break;
                        default:
                            DATA11.Text = "Defaul";
                            break;
                    }
                }
                // The display is refreshed before the closing command. That command uses th, which
                // was moved on by 4 and so equals the address where the write was opened.
                ReadLUT();
                // close all 
                stemp = ProcCMD("LUT=600" + th.ToString().PadLeft(3, '0'));

                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Fail to issue command while copying.");
            }

        }

        /// <summary>
        /// Sends PSN=1 and, unless the device answers BUSY, turns the button red for a fixed 15
        /// second wait before refreshing the actual values, the set values and the PSN selector.
        /// The wait is awaited, so the UI stays responsive. The timer stays stopped throughout, so
        /// polling sends nothing during the wait. The red foreground is the only sign that the row
        /// is loading.
        /// </summary>
        private async void Load_row_1_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                stemp = ProcCMD("PSN=1");
                // Only the first four characters are compared, so any reply that starts with BUSY
                // counts. A reply shorter than four characters throws and reaches the catch.
                if (stemp.Substring(0, 4) == "BUSY")
                {
                    System.Windows.MessageBox.Show("System is busy.");
                    timer.Interval = 1000;
                    timer.Start();
                    return;
                }
                Load_row_1.Foreground = System.Windows.Media.Brushes.Red;
                await System.Threading.Tasks.Task.Delay(15000);
                Load_row_1.Foreground = System.Windows.Media.Brushes.Black;
                update_Act_Values();
                update_Set_Values();
                update_Sel_PSN_CB();
                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Fail to issue command row 1.");
            }
        }

        /// <summary>
        /// Same sequence as Load_row_1_Click, with PSN=2 and the Load_row_2 button.
        /// </summary>
        private async void Load_row_2_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                stemp = ProcCMD("PSN=2");
                if (stemp.Substring(0, 4) == "BUSY")
                {
                    System.Windows.MessageBox.Show("System is busy.");
                    timer.Interval = 1000;
                    timer.Start();
                    return;
                }
                Load_row_2.Foreground = System.Windows.Media.Brushes.Red;
                await System.Threading.Tasks.Task.Delay(15000);
                Load_row_2.Foreground = System.Windows.Media.Brushes.Black;
                update_Act_Values();
                update_Set_Values();
                update_Sel_PSN_CB();
                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Fail to issue command row 2.");
            }
        }

        /// <summary>
        /// Same sequence as Load_row_1_Click, with PSN=3 and the Load_row_3 button.
        /// </summary>
        private async void Load_row_3_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                stemp = ProcCMD("PSN=3");
                if (stemp.Substring(0, 4) == "BUSY")
                {
                    System.Windows.MessageBox.Show("System is busy.");
                    timer.Interval = 1000;
                    timer.Start();
                    return;
                }
                Load_row_3.Foreground = System.Windows.Media.Brushes.Red;
                await System.Threading.Tasks.Task.Delay(15000);
                Load_row_3.Foreground = System.Windows.Media.Brushes.Black;
                update_Act_Values();
                update_Set_Values();
                update_Sel_PSN_CB();
                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Fail to issue command row 3.");
            }
        }

        /// <summary>
        /// Same sequence as Load_row_1_Click, with PSN=4 and the Load_row_4 button.
        /// </summary>
        private async void Load_row_4_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                stemp = ProcCMD("PSN=4");
                if (stemp.Substring(0, 4) == "BUSY")
                {
                    System.Windows.MessageBox.Show("System is busy.");
                    timer.Interval = 1000;
                    timer.Start();
                    return;
                }
                Load_row_4.Foreground = System.Windows.Media.Brushes.Red;
                await System.Threading.Tasks.Task.Delay(15000);
                Load_row_4.Foreground = System.Windows.Media.Brushes.Black;
                update_Act_Values();
                update_Set_Values();
                update_Sel_PSN_CB();
                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Fail to issue command row 4.");
            }
        }

        /// <summary>
        /// Same sequence as Load_row_1_Click, with PSN=5 and the Load_row_5 button.
        /// </summary>
        private async void Load_row_5_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                stemp = ProcCMD("PSN=5");
                if (stemp.Substring(0, 4) == "BUSY")
                {
                    System.Windows.MessageBox.Show("System is busy.");
                    timer.Interval = 1000;
                    timer.Start();
                    return;
                }
                Load_row_5.Foreground = System.Windows.Media.Brushes.Red;
                await System.Threading.Tasks.Task.Delay(15000);
                Load_row_5.Foreground = System.Windows.Media.Brushes.Black;
                update_Act_Values();
                update_Set_Values();
                update_Sel_PSN_CB();
                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Fail to issue command row 5.");
            }
        }

        /// <summary>
        /// Same sequence as Load_row_1_Click, with PSN=6 and the Load_row_6 button.
        /// </summary>
        private async void Load_row_6_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                stemp = ProcCMD("PSN=6");
                if (stemp.Substring(0, 4) == "BUSY")
                {
                    System.Windows.MessageBox.Show("System is busy.");
                    timer.Interval = 1000;
                    timer.Start();
                    return;
                }
                Load_row_6.Foreground = System.Windows.Media.Brushes.Red;
                await System.Threading.Tasks.Task.Delay(15000);
                Load_row_6.Foreground = System.Windows.Media.Brushes.Black;
                update_Act_Values();
                update_Set_Values();
                update_Sel_PSN_CB();
                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Fail to issue command row 6.");
            }
        }

        /// <summary>
        /// Same sequence as Load_row_1_Click, with PSN=7 and the Load_row_7 button.
        /// </summary>
        private async void Load_row_7_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                stemp = ProcCMD("PSN=7");
                if (stemp.Substring(0, 4) == "BUSY")
                {
                    System.Windows.MessageBox.Show("System is busy.");
                    timer.Interval = 1000;
                    timer.Start();
                    return;
                }
                Load_row_7.Foreground = System.Windows.Media.Brushes.Red;
                await System.Threading.Tasks.Task.Delay(15000);
                Load_row_7.Foreground = System.Windows.Media.Brushes.Black;
                update_Act_Values();
                update_Set_Values();
                update_Sel_PSN_CB();
                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Fail to issue command row 7.");
            }
        }

        /// <summary>
        /// Same sequence as Load_row_1_Click, with PSN=8 and the Load_row_8 button.
        /// </summary>
        private async void Load_row_8_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                stemp = ProcCMD("PSN=8");
                if (stemp.Substring(0, 4) == "BUSY")
                {
                    System.Windows.MessageBox.Show("System is busy.");
                    timer.Interval = 1000;
                    timer.Start();
                    return;
                }
                Load_row_8.Foreground = System.Windows.Media.Brushes.Red;
                await System.Threading.Tasks.Task.Delay(15000);
                Load_row_8.Foreground = System.Windows.Media.Brushes.Black;
                update_Act_Values();
                update_Set_Values();
                update_Sel_PSN_CB();
                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Fail to issue command row 8.");
            }
        }

        /// <summary>
        /// Same sequence as Load_row_1_Click, with PSN=9 and the Load_row_9 button.
        /// </summary>
        private async void Load_row_9_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                stemp = ProcCMD("PSN=9");
                if (stemp.Substring(0, 4) == "BUSY")
                {
                    System.Windows.MessageBox.Show("System is busy.");
                    timer.Interval = 1000;
                    timer.Start();
                    return;
                }
                Load_row_9.Foreground = System.Windows.Media.Brushes.Red;
                await System.Threading.Tasks.Task.Delay(15000);
                Load_row_9.Foreground = System.Windows.Media.Brushes.Black;
                update_Act_Values();
                update_Set_Values();
                update_Sel_PSN_CB();
                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Fail to issue command row 9.");
            }
        }

        /// <summary>
        /// Same sequence as Load_row_1_Click, with PSN=10 and the Load_row_10 button; the command
        /// carries two digits here.
        /// </summary>
        private async void Load_row_10_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                stemp = ProcCMD("PSN=10");
                if (stemp.Substring(0, 4) == "BUSY")
                {
                    System.Windows.MessageBox.Show("System is busy.");
                    timer.Interval = 1000;
                    timer.Start();
                    return;
                }
                Load_row_10.Foreground = System.Windows.Media.Brushes.Red;
                await System.Threading.Tasks.Task.Delay(15000);
                Load_row_10.Foreground = System.Windows.Media.Brushes.Black;
                update_Act_Values();
                update_Set_Values();
                update_Sel_PSN_CB();
                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Fail to issue command row 10.");
            }
        }

        /// <summary>
        /// Builds a five-character PRF field from EST_PRF and appends the selected EST_PSN_CB
        /// index. It then sends SID three times and LMP once with that argument, showing characters
        /// 2 to 5 of each reply in its box. An empty PRF box only shows a prompt and sends nothing.
        /// </summary>
        private void Get_EST_Click(object sender, RoutedEventArgs e)
        {
            if (!String.IsNullOrEmpty(EST_PRF.Text))
            {
                
                try
                {
                    timer.Stop();
                    // PadLeft(6, '0') followed by Substring(0, 5) keeps the first five of six
                    // characters: 1234 becomes 001234 and then 00123, and with index 3 the command
                    // is SID=001233. Input of six or more characters is not padded, so 1234567
                    // gives 12345.
                    stemp = EST_PRF.Text.PadLeft(6, '0').Substring(0, 5);
                    // The same SID command is sent once for each of the three ID boxes, and each
                    // box gets the reply to its own send. Substring(2, 4) needs a reply of at
                    // least six characters; a shorter one throws and the catch shows the message.
                    EST_ID1.Text = ProcCMD("SID=" + stemp + EST_PSN_CB.SelectedIndex.ToString()).Substring(2, 4);
                    EST_ID2.Text = ProcCMD("SID=" + stemp + EST_PSN_CB.SelectedIndex.ToString()).Substring(2, 4);
                    EST_ID3.Text = ProcCMD("SID=" + stemp + EST_PSN_CB.SelectedIndex.ToString()).Substring(2, 4);
                    EST_MCP.Text = ProcCMD("LMP=" + stemp + EST_PSN_CB.SelectedIndex.ToString()).Substring(2, 4);
                    timer.Interval = 1000;
                    timer.Start();
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show("Fail to issue command while get EST.");
                }
            }
            else
            {
                System.Windows.MessageBox.Show("Please enter a PRF value");
            }
        }

        /// <summary>
        /// Dumps the raw LUT to a new text file in the working directory, named by the current time
        /// down to milliseconds. The file holds a timestamp line, then one reply per line for
        /// addresses 0 to warmup_t - 1. Load_txt_LUT_Click skips the first line and resends
        /// six-character lines, so this layout matches what it reads back.
        /// </summary>
        private void Print_txt_LUT_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                DateTime localDate = DateTime.Now;
                string filename = localDate.ToString("yyyy_MM_dd_HH_mm_ss_fff") + "_LUT.txt";
                // The append flag only matters if a file of that name already exists; with the
                // millisecond timestamp the file is normally new.
                using (StreamWriter sw = new StreamWriter(filename, true))
                {
                    localDate = DateTime.Now;
                    sw.Write(localDate.ToString() + "\r\n");
                    for (int i = 0; i < warmup_t; i++)
                    {
                        stemp = ProcCMD("LUT=700" + i.ToString().PadLeft(3, '0'));
                        sw.Write(stemp + "\r\n");
                    }
                }
                System.Windows.MessageBox.Show("A LUT text file has been created.");
                // No interval is set here, so the timer restarts with whatever interval it last
                // had.
                timer.Start();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Error while creating the txt file: " +
                                               ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Writes a grouped, readable view of the LUT after a four-line banner. For each 44-entry
        /// block it writes a PRF header holding the reply for the block's first entry followed by a
        /// literal 0. It skips entries 1 to 3 without querying them and lists the remaining entries
        /// four to a line under PSN headers.
        /// </summary>
        private void Print_R_txt_LUT_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                DateTime localDate = DateTime.Now;
                string filename = localDate.ToString("yyyy_MM_dd_HH_mm_ss_fff") + "_Read_only_LUT.txt";
                using (StreamWriter sw = new StreamWriter(filename, true))
                {
                    localDate = DateTime.Now;
                    sw.Write(localDate.ToString() + "\r\n");
                    sw.Write("********************************************************************************************\r\n");
                    sw.Write("*Please note this table is for user to easy understand the data only************************\r\n");
                    sw.Write("*CANNOT be used to load data into dirver****************************************************\r\n");
                    sw.Write("********************************************************************************************\r\n");
                    for (int i = 0; i < warmup_t; i++)
                    {
                        if (i % 44 == 0)
                        {
                            //print at index 0, 44, 88,132... once for each prf
                            sw.Write("------------------------------------------\r\n");
                            sw.Write("PRF index " + (i / 44).ToString() + ":         ");
                            stemp = ProcCMD("LUT=700" + i.ToString().PadLeft(3, '0'));
                            sw.Write(stemp + "0\r\n");
                        }
                        else if (i % 44 != 1 && i % 44 != 2 && i % 44 != 3)
                        {
                            //print at index 4,8,12....(44-4), one for each prf setting
                            if (i % 4 == 0)
                            {
                                // i % 44 / 4 gives the PSN number within the block. For i = 52, 52
                                // % 44 is 8 and 8 / 4 is 2, so "PSN = 2" heads entries 52 to 55.
                                // Entries 4 to 43 of each block map to PSN 1 to 10.
                                sw.Write("PSN = " + (i % 44 / 4).ToString() + ":\r\n");
                            }
                            stemp = ProcCMD("LUT=700" + i.ToString().PadLeft(3, '0'));
                            // An entry with i % 4 equal to 3 ends the line and the others are
                            // followed by a space, so each PSN line holds its four values.
                            if (i % 4 == 3)
                            {
                                sw.Write(stemp + "\r\n");
                            }
                            else
                            {
                                sw.Write(stemp + " ");
                            }
                        }
                    }
                }
                System.Windows.MessageBox.Show("A read only LUT text file has been created.");
                timer.Start();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Error while creating the ready only txt file: " +
                                               ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Only a confirmed dialog updates LUT_link; cancelling keeps the previous path.
        /// </summary>
        private void Browse_LUT_Click(object sender, RoutedEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // Set default file extension
            dlg.DefaultExt = ".txt";
            bool? result = dlg.ShowDialog();

            // Get the selected file name and display in a TextBox 
            if (result == true)
            {
                LUT_link.Text = dlg.FileName;
            }
        }

        /// <summary>
        /// Loads a LUT text file into the device. MCH=1 and the ?SPF check come first. A write is
        /// then opened at address 000 and the file's data lines are streamed as LUT=9 commands.
        /// LUT=999999 follows the last line, and LUT=600000 is sent again once the file is closed.
        /// </summary>
        private void Load_txt_LUT_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                // MCH=1 is sent first. An ERROR reply stops the load before any LUT command is
                // sent, and polling resumes.
                stemp = ProcCMD("MCH=1");
                if (stemp.Substring(0, 5) == "ERROR")
                {
                    System.Windows.MessageBox.Show("unable to issue set command");
                    timer.Interval = 1000;
                    timer.Start();
                    return;
                }
                // As in CopyRow1_Click, 206 means the current PRF is not in the LUT. An unparsable
                // reply gives 0 and the load goes on.
                stemp = ProcCMD("?SPF");
                int ck;
                int.TryParse(stemp, out ck);
                if (ck == 206)
                {
                    System.Windows.MessageBox.Show("Current PRF is not in LUT");
                    timer.Interval = 1000;
                    timer.Start();
                    return;
                }  
                // The write is opened at address 000 before any data line is sent.
                stemp = ProcCMD("LUT=600000");
                string temp_str;
                // The path comes straight from LUT_link. An empty or missing path throws here,
                // after MCH=1 and LUT=600000 have already been sent, and the catch shows the
                // error.
                using (FileStream fs = new FileStream(LUT_link.Text, FileMode.Open, FileAccess.Read))
                {
                    using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
                    {

                        // The first line is the timestamp that Print_txt_LUT_Click writes, and it
                        // is discarded.
                        sr.ReadLine();
                        while ((temp_str = sr.ReadLine()) != null)
                        {
                            // Only lines of exactly six characters are sent, with their first
                            // character dropped: 012345 is sent as LUT=912345. Blank lines, banner
                            // lines and lines of any other length are ignored, and the replies to
                            // these writes are not checked.
                            if (temp_str.Length == 6)
                            {
                                ProcCMD("LUT=9" + temp_str.Substring(1, 5));
                            }
                        }
                        // LUT=999999 is sent once after the last line, before the closing
                        // LUT=600000.
                        ProcCMD("LUT=999999");
                    }
                }
                stemp = ProcCMD("LUT=600000");
                System.Windows.MessageBox.Show("A LUT has been Loaded into system.");
                timer.Start();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Unable to load LUT txt file: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }


        /// <summary>
        /// The Operator's command line, enabled by the Cmd_Enabled setting and LSQW. The blocklist
        /// belongs to the LUT page's CMD_2 alone.
        /// </summary>
        private void CMD_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only the Return key sends. The text goes to ProcCMD unchanged with no blocklist
            // check, and SelectAll lets the next command overwrite it.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                try
                {
                    timer.Stop();
                    RES.Text = ProcCMD(CMD.Text);
                    CMD.SelectAll();
                    timer.Interval = 1000;
                    timer.Start();
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show("Error while sending/receiving command (CMD).");
                }
            }
        }

        /// <summary>
        /// LSQW mirrors the Cmd_Enabled setting: its click enables or disables CMD and RES to
        /// match it.
        /// </summary>
        private void LSQW_Click(object sender, RoutedEventArgs e)
        {
            // A null IsChecked, the indeterminate state, is treated like unchecked and disables
            // both boxes.
            if (LSQW.IsChecked == true)
            {
                CMD.IsEnabled = true;
                RES.IsEnabled = true;
            }
            else
            {
                CMD.IsEnabled = false;
                RES.IsEnabled = false;
            }
        }

        /// <summary>
        /// Sends REP=1 or REP=0 to match the REP check box and shows the reply in RES. An
        /// indeterminate box sends REP=0.
        /// </summary>
        private void REP_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                if (REP.IsChecked == true)
                {
                    RES.Text = ProcCMD("REP=1");
                }
                else
                {
                    RES.Text = ProcCMD("REP=0");
                }
                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Error while sending/receiving command (REP).");
            }
        }

        private void CMD_2_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                try
                {
                    timer.Stop();
                    // The first three characters are upper-cased before comparing, so lut=700001
                    // and LUT=700001 both match an entry LUT. A blocked command is never sent and
                    // its text stays selected. Text shorter than three characters throws in
                    // Substring, and only the catch message appears.
                    for (int i = 0; i < blocklist.Length; i++)
                    {
                        if (CMD_2.Text.Substring(0, 3).ToUpper() == blocklist[i])
                        {
                            System.Windows.MessageBox.Show("This command is not allowed to set.");
                            CMD_2.SelectAll();
                            timer.Interval = 1000;
                            timer.Start();
                            return;
                        }
                    }
                    RET_2.Text = ProcCMD(CMD_2.Text);
                    CMD_2.SelectAll();
                    timer.Interval = 1000;
                    timer.Start();
                }
                catch (Exception)
                {
                    System.Windows.MessageBox.Show("Error while sending/receiving command (CMD2).");
                }
            }
        }

        /// <summary>
        /// Unlocks page 5 when Return is pressed and the password box matches a fixed string: the
        /// cover, the hint and the password box are all hidden. String.Equals here is ordinal and
        /// case-sensitive. A mismatch selects the typed text so it can be retyped and shows a
        /// message.
        /// </summary>
        private void page5_pw_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                if (String.Equals(page5_pw.Password, "88888888"))
                {
                    Cover5.Visibility = Visibility.Hidden;
                    pw_hint5.Visibility = Visibility.Hidden;
                    page5_pw.Visibility = Visibility.Hidden;
                }
                else
                {
                    page5_pw.SelectAll();
                    System.Windows.MessageBox.Show("Invalid password.");
                }
            }
        }

        ////////upgrade function
        private void Check_Connection_Click(object sender, RoutedEventArgs e)
        {
            // Opens the upgrade port for the COM item selected in CB, queries ?OKK and then sends
            // UPD=1, shows both reply lines in Progress, and closes the port. Buffers are
            // discarded before each write so that ReadLine returns the reply to that command and
            // not leftover bytes. On any exception the port is closed if it exists, and the fixed
            // message is shown.
            try
            {
                openPortUPG(CB.SelectedItem.ToString());
                _serialPortUPG.DiscardOutBuffer();
                _serialPortUPG.DiscardInBuffer();
                _serialPortUPG.Write("?OKK" + "\r\n");
                // SerialPort.ReadLine blocks until a newline arrives or the port's read timeout
                // expires.
                string temp = "Version: " + _serialPortUPG.ReadLine();
                _serialPortUPG.DiscardOutBuffer();
                _serialPortUPG.DiscardInBuffer();
                _serialPortUPG.Write("UPD=1" + "\r\n");
                Progress.Text = temp + "Sent: UPD=1\r\n" + "Return: " + _serialPortUPG.ReadLine();
                _serialPortUPG.Close();
            }
            catch (Exception)
            {
                if (_serialPortUPG != null) { _serialPortUPG.Close(); }
                Progress.Text = "\tUnable to build connection. Current Com port is already open.";
            }
        }

        /// <summary>
        /// Lets the user pick a .bin image. Only a confirmed dialog puts its path in Image, which
        /// Upgrade_Click reads for the file length.
        /// </summary>
        private void Firmware_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();
                dlg.DefaultExt = ".bin";
                dlg.Filter = "BIN Files (*.bin)|*.bin";
                bool? result = dlg.ShowDialog();

                // Get the selected file name and display in a TextBox 
                if (result == true)
                {
                    Image.Text = dlg.FileName;
                }
            }
            catch (Exception)
            {
                Progress.Text = "\tUnable to select this firmware.";
            }
        }

        /// <summary>
        /// Starts a firmware upgrade. The image length plus 2147483648 is sent as the UPD argument
        /// and the reply is shown. Then status = 100, upg_flag = 1 and a 3000 ms interval are set
        /// before the timer restarts. Unlike the other upgrade handlers, this one leaves
        /// _serialPortUPG open on success.
        /// </summary>
        private void Upgrade_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                openPortUPG(CB.SelectedItem.ToString());
                long length = new System.IO.FileInfo(Image.Text).Length;
                // length is a long, so the sum does not overflow as an int would. A 1000-byte
                // image is sent as UPD=2147484648.
                length += 2147483648;
                _serialPortUPG.DiscardOutBuffer();
                _serialPortUPG.DiscardInBuffer();
                _serialPortUPG.Write("UPD=" + length.ToString() + "\r\n");
                Progress.Text = _serialPortUPG.ReadLine();
                status = 100;
                timer.Interval = 3000;
                upg_flag = 1;
                timer.Start();
            }
            catch (Exception)
            {
                if (_serialPortUPG != null) { _serialPortUPG.Close(); }
                Progress.Text = "\tError happened during firmware upgrade.";
            }
        }

        /// <summary>
        /// Sends UPD=2 over a freshly opened upgrade port, shows the single reply line in Progress,
        /// and closes the port. On an exception the port is closed if it exists.
        /// </summary>
        private void Full_Erase_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                openPortUPG(CB.SelectedItem.ToString());
                _serialPortUPG.DiscardOutBuffer();
                _serialPortUPG.DiscardInBuffer();
                _serialPortUPG.Write("UPD=2" + "\r\n");
                Progress.Text = _serialPortUPG.ReadLine();
                _serialPortUPG.Close();
            }
            catch (Exception)
            {
                if (_serialPortUPG != null) { _serialPortUPG.Close(); }
                Progress.Text = "\tError happened.";
            }
        }

        /// <summary>
        /// Same exchange as Full_Erase_Click, with UPD=3.
        /// </summary>
        private void Erase_Configuration_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                openPortUPG(CB.SelectedItem.ToString());
                _serialPortUPG.DiscardOutBuffer();
                _serialPortUPG.DiscardInBuffer();
                _serialPortUPG.Write("UPD=3" + "\r\n");
                Progress.Text = _serialPortUPG.ReadLine();
                _serialPortUPG.Close();
            }
            catch (Exception)
            {
                if (_serialPortUPG != null) { _serialPortUPG.Close(); }
                Progress.Text = "\tError happened.";
            }
        }

        /// <summary>
        /// Picks the command-list file that Print_parameters_txt_report_Click reads; cancelling
        /// keeps the old path.
        /// </summary>
        private void Browse_input_format_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

                // Set default file extension
                dlg.DefaultExt = ".txt";
                bool? result = dlg.ShowDialog();

                // Get the selected file name and display in a TextBox 
                if (result == true)
                {
                    Input_format_link.Text = dlg.FileName;
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Error while opening the input cmd list txt file: " +
                                               ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Builds a report from a user-chosen command list. After the first line is skipped, each
        /// line starting with ? is cut to its next three characters, queried, and written as
        /// NAME=reply under a timestamp line. A line ?ABCD is queried as ?ABC and written as
        /// ABC=reply. Lines not starting with ? are skipped, and an empty line throws in Substring,
        /// which stops the report with the error box.
        /// </summary>
        private void Print_parameters_txt_report_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                // fs1 is closed when the StreamReader wrapping it is disposed at the end of its
                // using block.
                FileStream fs1 = new FileStream(Input_format_link.Text, FileMode.Open, FileAccess.Read);

                string cmd;
                string cmd3;
                string filename = DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_fff") + "_output_parameters.txt";
                using (StreamReader sr = new StreamReader(fs1, Encoding.UTF8))
                {
                    sr.ReadLine();
                    // The writer is opened and closed in append mode for the timestamp and again
                    // for every reply line. Lines already written therefore stay in the file if a
                    // later query throws.
                    using (StreamWriter sw = new StreamWriter(filename, true))
                    {
                        sw.Write(DateTime.Now.ToString() + "\r\n");
                    }
                    while ((cmd = sr.ReadLine()) != null)
                    {
                        if (cmd.Substring(0, 1) == "?")
                        {
                            cmd3 = cmd.Substring(1, 3);
                            stemp = ProcCMD("?" + cmd3);
                            using (StreamWriter sw = new StreamWriter(filename, true))
                            {
                                sw.Write(cmd3 + "=" + stemp + "\r\n");
                            }
                        }
                    }
                }
                System.Windows.MessageBox.Show("A txt report has been generated base on input format.");
                timer.Start();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Unable to print txt file: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Writes every full_cmd_list query to a new file in the working directory: the time on the
        /// first line, then one NAME=reply line per entry, the form Load_txt_report reads back.
        /// </summary>
        private void Report_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                string filename = DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_fff") + "_report.txt";
                using (StreamWriter sw = new StreamWriter(filename, true))
                {
                    sw.Write(DateTime.Now.ToString() + "\r\n");
                    for (int i = 0; i < full_cmd_list.Length; i++)
                    {
                        stemp = ProcCMD(full_cmd_list[i]);
                        // Substring(1, 3) drops the leading ? of each entry, so ?ABC is written as
                        // ABC=reply.
                        sw.Write(full_cmd_list[i].Substring(1, 3) + "=" + stemp + "\r\n");
                    }
                }
                System.Windows.MessageBox.Show("A report has been created: " + filename, "Report", finished_MessageBox, finished_icnMessageBox);
                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Unable to create the report: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Picks the report file that Load_txt_report_Click loads; cancelling keeps the old path.
        /// </summary>
        private void Browse_parameters_txt_report_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

                dlg.DefaultExt = ".txt";
                bool? result = dlg.ShowDialog();

                // Get the selected file name and display in a TextBox 
                if (result == true)
                {
                    Parameter_txt_report_link.Text = dlg.FileName;
                }
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Error while opening the output cmd list txt file: " +
                                               ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Replays a report into the device. The timestamp line is skipped and every other line is
        /// sent as a command through LoadCMD. Lines whose first three characters are IS1 to IS4,
        /// CC0 or CC1 get one retry under ID1 to ID4, CR0 or CR1 when the device refuses them.
        /// Refusals of all other lines are not reported, and the load goes on.
        /// </summary>
        private void Load_txt_report_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();
                string cmd;
                using (FileStream fs = new FileStream(Parameter_txt_report_link.Text, FileMode.Open, FileAccess.Read))
                {
                    using (StreamReader sr = new StreamReader(fs, Encoding.UTF8))
                    {

                        sr.ReadLine();

                        while ((cmd = sr.ReadLine()) != null)
                        {
                            // A line shorter than three characters throws here and stops the rest
                            // of the file.
                            switch (cmd.Substring(0, 3))
                            {
                                case "IS1":
                                    if (!LoadCMD(cmd))
                                    {
                                        // The retry keeps seven characters from position 3, so
                                        // IS1=001234 is retried as ID1=001234. A line longer than
                                        // ten characters is cut, so IS1=12345678 becomes
                                        // ID1=123456, and a shorter line throws and ends the load
                                        // with the error box.
                                        LoadCMD("ID1" + cmd.Substring(3, 7));
                                    }
                                    break;
                                case "IS2":
                                    if (!LoadCMD(cmd))
                                    {
                                        LoadCMD("ID2" + cmd.Substring(3, 7));
                                    }
                                    break;
                                case "IS3":
                                    if (!LoadCMD(cmd))
                                    {
                                        LoadCMD("ID3" + cmd.Substring(3, 7));
                                    }
                                    break;
                                case "IS4":
                                    if (!LoadCMD(cmd))
                                    {
                                        LoadCMD("ID4" + cmd.Substring(3, 7));
                                    }
                                    break;
                                case "CC0":
                                    if (!LoadCMD(cmd))
                                    {
                                        LoadCMD("CR0" + cmd.Substring(3, 7));
                                    }
                                    break;
                                case "CC1":
                                    if (!LoadCMD(cmd))
                                    {
                                        LoadCMD("CR1" + cmd.Substring(3, 7));
                                    }
                                    break;
                                default:
                                    LoadCMD(cmd);
                                    break;
                            }
                        }
                    }
                }
                System.Windows.MessageBox.Show("A report has been Loaded into system.");
                timer.Start();
            }
            catch (Exception ex)
            {
                System.Windows.MessageBox.Show("Unable to load txt file: " + ex.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Sends one report line as a command. False when the device refuses it, so the caller
        /// can retry the line under its other name.
        /// </summary>
        private bool LoadCMD(string cmd)
        {
            // The reply overwrites the shared stemp, and isError on that reply alone decides the
            // result.
            stemp = ProcCMD(cmd);
            if (isError(stemp))
            {
                return false;
            }
            return true;
        }
    }
}
