/*
 * Event handlers of the main window that write device settings as text commands through ProcCMD
 * and then refresh the fields that show them. They cover the DK3 to DK9 values, the T1S and T2S
 * set points, the PRF lists, the operating and indexing modes, the position (CPN) list, four
 * Set/Act values and a 40-cell table read with LUT= queries. Most handlers share one frame: stop
 * timer, send, show or check the reply, refresh through a read-back helper, then restart timer at
 * 1000 ms; the read-back helpers use the same frame, so a nested call restarts the timer before
 * its caller does. Replies pass through the shared stemp field, and several checks compare the
 * first four or five characters of a reply, which throws on a shorter reply and sends the handler
 * to its catch. Choosing a PRF locks the table, sends PRF=, waits the seconds in PRF_delay_t,
 * reads the table back and unlocks the position list; choosing a position then sends CPN= and
 * hands on to Select_PSN.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.IO.Ports;
using System.Windows.Threading;

namespace StyleWindow
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        


        /// <summary>
        /// Lowers DK3 by one, starting from the read-back in DK3_2 rather than from an entry box.
        /// The check i &gt; 60 keeps the sent value at 60 or more: DK3_2 showing 61 sends 60, while
        /// 60 gives the range message. With IsToMainboard ticked the value is appended to DPK=103
        /// with no separator or padding, so 100 goes out as DPK=10399; otherwise it goes out as
        /// DK3=99.
        /// </summary>
        private void DK3_down_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The timer is paused for the whole exchange and restarted only at the end of the
                // try; if anything throws, the catch just shows a message, so the timer stays
                // stopped and the two buttons stay disabled.
                timer.Stop();

                DK3_up.IsEnabled = false;
                DK3_down.IsEnabled = false;
                int i = 0;
                if (int.TryParse(DK3_2.Text, out i) && i > 60 && i <= 255)
                {
                    // IsChecked is a nullable bool, and the cast throws if the box is in its
                    // third, null state; that ends in the catch.
                    if ((bool)IsToMainboard.IsChecked)
                    {
                        RES.Text = ProcCMD("DPK=103" + (i - 1).ToString());
                    }
                    else
                    {
                        RES.Text = ProcCMD("DK3=" + (i - 1).ToString());
                    }
                }
                else
                {
                    MessageBox.Show("Setting out of range.");
                }

                // updateAll runs even when the range check failed and nothing was sent, so the
                // shown values are refreshed either way.
                updateAll();
                DK3_up.IsEnabled = true;
                DK3_down.IsEnabled = true;

                // Interval is set back to 1000 ms before each restart, whatever value it had
                // before the handler ran.
                timer.Interval = 1000;
                timer.Start();


            }
            catch
            {
                MessageBox.Show("Error while sending/receiving command (DK3).");
            }
        }




        /// <summary>
        /// Only Enter acts. The accepted range is 60 to 255 inclusive, and the text is sent as
        /// typed, not as the parsed number, so anything int.TryParse tolerates goes out too: 080
        /// passes as 80 and is sent as DK4=080, or DPK=104080 in mainboard mode.
        /// </summary>
        private void DK4_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    timer.Stop();


                    int i = 0;
                    // Bounds here are inclusive at both ends; the up and down buttons use a strict
                    // bound on the side they move toward, so their result stays inside this same
                    // range.
                    if (int.TryParse(DK4.Text, out i) && i >= 60 && i <= 255)
                    {
                        if ((bool)IsToMainboard.IsChecked)
                        {
                            // The mainboard form puts 104 before the value for DK4 as 103 is used
                            // for DK3; 200 becomes DPK=104200.
                            RES.Text = ProcCMD("DPK=104" + DK4.Text);
                        }
                        else
                        {
                            RES.Text = ProcCMD("DK4=" + DK4.Text);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Setting out of range.");
                    }

                    updateAll();

                    timer.Interval = 1000;
                    timer.Start();
                }
                catch (Exception)
                {
                    MessageBox.Show("Error while sending/receiving command (DK4).");
                }
            }
        }


        /// <summary>
        /// Raises DK4 by one from the DK4_2 read-back. i &lt; 255 caps the result at 255: 254 sends
        /// 255 and 255 is refused. A read-back below 60 is refused as well rather than raised into
        /// range.
        /// </summary>
        private void DK4_up_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();

                DK4_up.IsEnabled = false;
                DK4_down.IsEnabled = false;

                int i = 0;
                if (int.TryParse(DK4_2.Text, out i) && i >= 60 && i < 255)
                {
                    if ((bool)IsToMainboard.IsChecked)
                    {
                        RES.Text = ProcCMD("DPK=104" + (i + 1).ToString());
                    }
                    else
                    {
                        RES.Text = ProcCMD("DK4=" + (i + 1).ToString());
                    }
                }
                else
                {
                    MessageBox.Show("Setting out of range.");
                }

                updateAll();
                DK4_up.IsEnabled = true;
                DK4_down.IsEnabled = true;

                timer.Interval = 1000;
                timer.Start();


            }
            catch
            {
                MessageBox.Show("Error while sending/receiving command (DK4).");
            }
        }

        /// <summary>
        /// Lowers DK4 by one from DK4_2; i &gt; 60 makes 60 the floor, so 61 sends 60 and 60 is
        /// refused.
        /// </summary>
        private void DK4_down_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();

                DK4_up.IsEnabled = false;
                DK4_down.IsEnabled = false;

                int i = 0;
                if (int.TryParse(DK4_2.Text, out i) && i > 60 && i <= 255)
                {
                    if ((bool)IsToMainboard.IsChecked)
                    {
                        RES.Text = ProcCMD("DPK=104" + (i - 1).ToString());
                    }
                    else
                    {
                        RES.Text = ProcCMD("DK4=" + (i - 1).ToString());
                    }
                }
                else
                {
                    MessageBox.Show("Setting out of range.");
                }

                updateAll();

                DK4_up.IsEnabled = true;
                DK4_down.IsEnabled = true;

                timer.Interval = 1000;
                timer.Start();


            }
            catch
            {
                MessageBox.Show("Error while sending/receiving command (DK4).");
            }
        }










        /// <summary>
        /// Enter handling for DK5, as for DK4, with the range 80 to 255 and the prefix 105 in
        /// mainboard mode.
        /// </summary>
        private void DK5_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    timer.Stop();


                    int i = 0;
                    if (int.TryParse(DK5.Text, out i) && i >= 80 && i <= 255)
                    {
                        if ((bool)IsToMainboard.IsChecked)
                        {
                            RES.Text = ProcCMD("DPK=105" + DK5.Text);
                        }
                        else
                        {
                            RES.Text = ProcCMD("DK5=" + DK5.Text);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Setting out of range.");
                    }

                    updateAll();

                    timer.Interval = 1000;
                    timer.Start();
                }
                catch (Exception)
                {
                    MessageBox.Show("Error while sending/receiving command (DK5).");
                }
            }
        }


        /// <summary>
        /// Raises DK5 by one from DK5_2 within 80 to 255: 254 sends 255, while 79 or 255 is
        /// refused.
        /// </summary>
        private void DK5_up_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();

                DK5_up.IsEnabled = false;
                DK5_down.IsEnabled = false;

                int i = 0;
                if (int.TryParse(DK5_2.Text, out i) && i >= 80 && i < 255)
                {
                    if ((bool)IsToMainboard.IsChecked)
                    {
                        RES.Text = ProcCMD("DPK=105" + (i + 1).ToString());
                    }
                    else
                    {
                        RES.Text = ProcCMD("DK5=" + (i + 1).ToString());
                    }
                }
                else
                {
                    MessageBox.Show("Setting out of range.");
                }

                updateAll();
                DK5_up.IsEnabled = true;
                DK5_down.IsEnabled = true;

                timer.Interval = 1000;
                timer.Start();


            }
            catch
            {
                MessageBox.Show("Error while sending/receiving command (DK5).");
            }
        }

        /// <summary>
        /// Lowers DK5 by one from DK5_2; 81 sends 80 and 80 is refused.
        /// </summary>
        private void DK5_down_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();

                DK5_up.IsEnabled = false;
                DK5_down.IsEnabled = false;

                int i = 0;
                if (int.TryParse(DK5_2.Text, out i) && i > 80 && i <= 255)
                {
                    if ((bool)IsToMainboard.IsChecked)
                    {
                        RES.Text = ProcCMD("DPK=105" + (i - 1).ToString());
                    }
                    else
                    {
                        RES.Text = ProcCMD("DK5=" + (i - 1).ToString());
                    }
                }
                else
                {
                    MessageBox.Show("Setting out of range.");
                }

                updateAll();
                DK5_up.IsEnabled = true;
                DK5_down.IsEnabled = true;

                timer.Interval = 1000;
                timer.Start();


            }
            catch
            {
                MessageBox.Show("Error while sending/receiving command (DK5).");
            }
        }



        /// <summary>
        /// Enter handling for DK6 with the range 90 to 255 and the mainboard prefix 106.
        /// </summary>
        private void DK6_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    timer.Stop();


                    int i = 0;
                    if (int.TryParse(DK6.Text, out i) && i >= 90 && i <= 255)
                    {
                        if ((bool)IsToMainboard.IsChecked)
                        {
                            RES.Text = ProcCMD("DPK=106" + DK6.Text);
                        }
                        else
                        {
                            RES.Text = ProcCMD("DK6=" + DK6.Text);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Setting out of range.");
                    }

                    updateAll();

                    timer.Interval = 1000;
                    timer.Start();
                }
                catch (Exception)
                {
                    MessageBox.Show("Error while sending/receiving command (DK6).");
                }
            }
        }


        /// <summary>
        /// Raises DK6 by one from DK6_2 within 90 to 255; 254 sends 255 and 255 is refused.
        /// </summary>
        private void DK6_up_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();

                DK6_up.IsEnabled = false;
                DK6_down.IsEnabled = false;

                int i = 0;
                if (int.TryParse(DK6_2.Text, out i) && i >= 90 && i < 255)
                {
                    if ((bool)IsToMainboard.IsChecked)
                    {
                        RES.Text = ProcCMD("DPK=106" + (i + 1).ToString());
                    }
                    else
                    {
                        RES.Text = ProcCMD("DK6=" + (i + 1).ToString());
                    }
                }
                else
                {
                    MessageBox.Show("Setting out of range.");
                }

                updateAll();
                DK6_up.IsEnabled = true;
                DK6_down.IsEnabled = true;

                timer.Interval = 1000;
                timer.Start();


            }
            catch
            {
                MessageBox.Show("Error while sending/receiving command (DK6).");
            }
        }

        /// <summary>
        /// Lowers DK6 by one from DK6_2; 91 sends 90, which becomes DPK=10690 in mainboard mode,
        /// and 90 is refused.
        /// </summary>
        private void DK6_down_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();

                DK6_up.IsEnabled = false;
                DK6_down.IsEnabled = false;

                int i = 0;
                if (int.TryParse(DK6_2.Text, out i) && i > 90 && i <= 255)
                {
                    if ((bool)IsToMainboard.IsChecked)
                    {
                        RES.Text = ProcCMD("DPK=106" + (i - 1).ToString());
                    }
                    else
                    {
                        RES.Text = ProcCMD("DK6=" + (i - 1).ToString());
                    }
                }
                else
                {
                    MessageBox.Show("Setting out of range.");
                }

                updateAll();
                DK6_up.IsEnabled = true;
                DK6_down.IsEnabled = true;

                timer.Interval = 1000;
                timer.Start();


            }
            catch
            {
                MessageBox.Show("Error while sending/receiving command (DK6).");
            }
        }



        /// <summary>
        /// Enter handling for DK7 with the range 100 to 255 and the mainboard prefix 107.
        /// </summary>
        private void DK7_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    timer.Stop();


                    int i = 0;
                    if (int.TryParse(DK7.Text, out i) && i >= 100 && i <= 255)
                    {
                        if ((bool)IsToMainboard.IsChecked)
                        {
                            RES.Text = ProcCMD("DPK=107" + DK7.Text);
                        }
                        else
                        {
                            RES.Text = ProcCMD("DK7=" + DK7.Text);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Setting out of range.");
                    }

                    updateAll();

                    timer.Interval = 1000;
                    timer.Start();
                }
                catch (Exception)
                {
                    MessageBox.Show("Error while sending/receiving command (DK7).");
                }
            }
        }


        /// <summary>
        /// Every value this button can send lies between 101 and 255, so its mainboard command is
        /// DPK=107 followed by exactly three digits.
        /// </summary>
        private void DK7_up_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();

                DK7_up.IsEnabled = false;
                DK7_down.IsEnabled = false;

                int i = 0;
                if (int.TryParse(DK7_2.Text, out i) && i >= 100 && i < 255)
                {
                    if ((bool)IsToMainboard.IsChecked)
                    {
                        RES.Text = ProcCMD("DPK=107" + (i + 1).ToString());
                    }
                    else
                    {
                        RES.Text = ProcCMD("DK7=" + (i + 1).ToString());
                    }
                }
                else
                {
                    MessageBox.Show("Setting out of range.");
                }

                updateAll();
                DK7_up.IsEnabled = true;
                DK7_down.IsEnabled = true;

                timer.Interval = 1000;
                timer.Start();


            }
            catch
            {
                MessageBox.Show("Error while sending/receiving command (DK7).");
            }
        }

        /// <summary>
        /// Lowers DK7 by one from DK7_2; 101 sends 100 and 100 is refused.
        /// </summary>
        private void DK7_down_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();

                DK7_up.IsEnabled = false;
                DK7_down.IsEnabled = false;

                int i = 0;
                if (int.TryParse(DK7_2.Text, out i) && i > 100 && i <= 255)
                {
                    if ((bool)IsToMainboard.IsChecked)
                    {
                        RES.Text = ProcCMD("DPK=107" + (i - 1).ToString());
                    }
                    else
                    {
                        RES.Text = ProcCMD("DK7=" + (i - 1).ToString());
                    }
                }
                else
                {
                    MessageBox.Show("Setting out of range.");
                }

                updateAll();
                DK7_up.IsEnabled = true;
                DK7_down.IsEnabled = true;

                timer.Interval = 1000;
                timer.Start();


            }
            catch
            {
                MessageBox.Show("Error while sending/receiving command (DK7).");
            }
        }






        /// <summary>
        /// Enter handling for DK8 with the same range as DK7, 100 to 255, and the mainboard prefix
        /// 108.
        /// </summary>
        private void DK8_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    timer.Stop();


                    int i = 0;
                    if (int.TryParse(DK8.Text, out i) && i >= 100 && i <= 255)
                    {
                        if ((bool)IsToMainboard.IsChecked)
                        {
                            RES.Text = ProcCMD("DPK=108" + DK8.Text);
                        }
                        else
                        {
                            RES.Text = ProcCMD("DK8=" + DK8.Text);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Setting out of range.");
                    }

                    updateAll();

                    timer.Interval = 1000;
                    timer.Start();
                }
                catch (Exception)
                {
                    MessageBox.Show("Error while sending/receiving command (DK8).");
                }
            }
        }


        /// <summary>
        /// Raises DK8 by one from DK8_2 within 100 to 255; 254 sends 255 and 255 is refused.
        /// </summary>
        private void DK8_up_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();

                DK8_up.IsEnabled = false;
                DK8_down.IsEnabled = false;

                int i = 0;
                if (int.TryParse(DK8_2.Text, out i) && i >= 100 && i < 255)
                {
                    if ((bool)IsToMainboard.IsChecked)
                    {
                        RES.Text = ProcCMD("DPK=108" + (i + 1).ToString());
                    }
                    else
                    {
                        RES.Text = ProcCMD("DK8=" + (i + 1).ToString());
                    }
                }
                else
                {
                    MessageBox.Show("Setting out of range.");
                }

                updateAll();
                DK8_up.IsEnabled = true;
                DK8_down.IsEnabled = true;

                timer.Interval = 1000;
                timer.Start();


            }
            catch
            {
                MessageBox.Show("Error while sending/receiving command (DK8).");
            }
        }

        /// <summary>
        /// Lowers DK8 by one from DK8_2; 101 sends 100 and 100 is refused.
        /// </summary>
        private void DK8_down_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();

                DK8_up.IsEnabled = false;
                DK8_down.IsEnabled = false;

                int i = 0;
                if (int.TryParse(DK8_2.Text, out i) && i > 100 && i <= 255)
                {
                    if ((bool)IsToMainboard.IsChecked)
                    {
                        RES.Text = ProcCMD("DPK=108" + (i - 1).ToString());
                    }
                    else
                    {
                        RES.Text = ProcCMD("DK8=" + (i - 1).ToString());
                    }
                }
                else
                {
                    MessageBox.Show("Setting out of range.");
                }

                updateAll();
                DK8_up.IsEnabled = true;
                DK8_down.IsEnabled = true;

                timer.Interval = 1000;
                timer.Start();


            }
            catch
            {
                MessageBox.Show("Error while sending/receiving command (DK8).");
            }
        }







        /// <summary>
        /// DK9 accepts the full 0 to 255. Values under 100 have fewer digits and no padding is
        /// added, so in mainboard mode 5 is sent as DPK=1095 and 50 as DPK=10950.
        /// </summary>
        private void DK9_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    timer.Stop();


                    int i = 0;
                    if (int.TryParse(DK9.Text, out i) && i >= 0 && i <= 255)
                    {
                        if ((bool)IsToMainboard.IsChecked)
                        {
                            RES.Text = ProcCMD("DPK=109" + DK9.Text);
                        }
                        else
                        {
                            RES.Text = ProcCMD("DK9=" + DK9.Text);
                        }
                    }
                    else
                    {
                        MessageBox.Show("Setting out of range.");
                    }

                    updateAll();

                    timer.Interval = 1000;
                    timer.Start();
                }
                catch (Exception)
                {
                    MessageBox.Show("Error while sending/receiving command (DK9).");
                }
            }
        }


        /// <summary>
        /// Raises DK9 by one from DK9_2; 0 to 254 are accepted, and 255 or a negative read-back is
        /// refused.
        /// </summary>
        private void DK9_up_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();

                DK9_up.IsEnabled = false;
                DK9_down.IsEnabled = false;

                int i = 0;
                if (int.TryParse(DK9_2.Text, out i) && i >= 0 && i < 255)
                {
                    if ((bool)IsToMainboard.IsChecked)
                    {
                        RES.Text = ProcCMD("DPK=109" + (i + 1).ToString());
                    }
                    else
                    {
                        RES.Text = ProcCMD("DK9=" + (i + 1).ToString());
                    }
                }
                else
                {
                    MessageBox.Show("Setting out of range.");
                }

                updateAll();
                DK9_up.IsEnabled = true;
                DK9_down.IsEnabled = true;

                timer.Interval = 1000;
                timer.Start();


            }
            catch
            {
                MessageBox.Show("Error while sending/receiving command (DK9).");
            }
        }

        /// <summary>
        /// Lowers DK9 by one from DK9_2; 0 is the floor, so 1 sends 0 and 0 is refused.
        /// </summary>
        private void DK9_down_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();

                DK9_up.IsEnabled = false;
                DK9_down.IsEnabled = false;

                int i = 0;
                if (int.TryParse(DK9_2.Text, out i) && i > 0 && i <= 255)
                {
                    if ((bool)IsToMainboard.IsChecked)
                    {
                        RES.Text = ProcCMD("DPK=109" + (i - 1).ToString());
                    }
                    else
                    {
                        RES.Text = ProcCMD("DK9=" + (i - 1).ToString());
                    }
                }
                else
                {
                    MessageBox.Show("Setting out of range.");
                }

                updateAll();
                DK9_up.IsEnabled = true;
                DK9_down.IsEnabled = true;

                timer.Interval = 1000;
                timer.Start();


            }
            catch
            {
                MessageBox.Show("Error while sending/receiving command (DK9).");
            }
        }








        /// <summary>
        /// Steps the set point shown in T1S up by one, then reads it back through TK1Check.
        /// </summary>
        private void T1S_up_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();

                T1S_up.IsEnabled = false;
                T1S_down.IsEnabled = false;

                int i = 0;
                // There is no range check here: any integer is stepped and sent, and the
                // out-of-range message appears only when T1S does not hold an integer.
                if (int.TryParse(T1S.Text, out i))
                {
                    RES.Text = ProcCMD("T1S=" + (i + 1).ToString());
                }
                else
                {
                    MessageBox.Show("Setting out of range.");
                }

                // TK1Check, not updateAll, does the read-back, and it runs whether or not a
                // command was sent.
                TK1Check();
                T1S_up.IsEnabled = true;
                T1S_down.IsEnabled = true;

                timer.Interval = 1000;
                timer.Start();
            }
            catch
            {
                MessageBox.Show("Error while sending/receiving command (T1S).");
            }
        }

        /// <summary>
        /// Steps the set point shown in T1S down by one, then reads it back through TK1Check.
        /// </summary>
        private void T1S_down_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();

                T1S_up.IsEnabled = false;
                T1S_down.IsEnabled = false;

                int i = 0;
                // Stepping down has no floor: a shown value of 0 is sent as T1S=-1.
                if (int.TryParse(T1S.Text, out i))
                {
                    RES.Text = ProcCMD("T1S=" + (i - 1).ToString());
                }
                else
                {
                    MessageBox.Show("Setting out of range.");
                }

                TK1Check();
                T1S_up.IsEnabled = true;
                T1S_down.IsEnabled = true;

                timer.Interval = 1000;
                timer.Start();
            }
            catch
            {
                MessageBox.Show("Error while sending/receiving command (T1S).");
            }
        }

        /// <summary>
        /// Steps the set point shown in T2S up by one, then reads it back through TK2Check.
        /// </summary>
        private void T2S_up_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();

                T2S_up.IsEnabled = false;
                T2S_down.IsEnabled = false;

                int i = 0;
                // T1S and T2S are stepped from the same box they are shown in, unlike the DK
                // buttons, which step from a separate _2 read-back box.
                if (int.TryParse(T2S.Text, out i))
                {
                    RES.Text = ProcCMD("T2S=" + (i + 1).ToString());
                }
                else
                {
                    MessageBox.Show("Setting out of range.");
                }

                TK2Check();
                T2S_up.IsEnabled = true;
                T2S_down.IsEnabled = true;

                timer.Interval = 1000;
                timer.Start();
            }
            catch
            {
                MessageBox.Show("Error while sending/receiving command (T2S).");
            }
        }

        /// <summary>
        /// Steps the set point shown in T2S down by one, then reads it back through TK2Check.
        /// </summary>
        private void T2S_down_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();

                T2S_up.IsEnabled = false;
                T2S_down.IsEnabled = false;

                int i = 0;
                // Text such as 12.5 fails int.TryParse, so only the message appears and nothing is
                // sent.
                if (int.TryParse(T2S.Text, out i))
                {
                    RES.Text = ProcCMD("T2S=" + (i - 1).ToString());
                }
                else
                {
                    MessageBox.Show("Setting out of range.");
                }

                TK2Check();
                T2S_up.IsEnabled = true;
                T2S_down.IsEnabled = true;

                timer.Interval = 1000;
                timer.Start();
            }
            catch
            {
                MessageBox.Show("Error while sending/receiving command (T2S).");
            }
        }

        /// <summary>
        /// Moving the slider sets the whole number, 0 to 255, that DKA_load sends.
        /// </summary>
        private void dka_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The cast truncates toward zero, so a slider position of 127.8 shows as 127.
            DKA.Text = ((int)dka.Value).ToString();
        }

        /// <summary>
        /// Moving the slider sets the whole number, 0 to 255, that DKB_load sends.
        /// </summary>
        private void dkb_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            DKB.Text = ((int)dkb.Value).ToString();
        }

        /// <summary>
        /// Moving the slider sets the whole number, 0 to 255, that DKC_load sends.
        /// </summary>
        private void dkc_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            DKC.Text = ((int)dkc.Value).ToString();
        }

        /// <summary>
        /// Moving the slider sets the whole number, 0 to 255, that DKD_load sends.
        /// </summary>
        private void dkd_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            DKD.Text = ((int)dkd.Value).ToString();
        }

        /// <summary>
        /// Moving the slider sets the whole number, 0 to 255, that DKE_load sends.
        /// </summary>
        private void dke_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            DKE.Text = ((int)dke.Value).ToString();
        }

        /// <summary>
        /// Moving the slider sets the whole number, 0 to 255, that DKF_load sends.
        /// </summary>
        private void dkf_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            DKF.Text = ((int)dkf.Value).ToString();
        }


        /// <summary>
        /// Enter sends the typed text unchanged as SPF=, then rebuilds both PRF lists from the
        /// device so the result shows. Only the reply's first five characters are compared with
        /// ERROR; a reply shorter than five characters makes Substring throw, which lands in the
        /// catch before the lists are rebuilt and with the timer still stopped.
        /// </summary>
        private void PRF_to_LUT_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    timer.Stop();

                    stemp = ProcCMD("SPF=" + PRF_to_LUT.Text);
                    if (stemp.Substring(0, 5) == "ERROR")
                    {

                        MessageBox.Show("ERROR returns");
                    }

                    // Both lists are rebuilt even after an ERROR reply, so they show what the
                    // device holds after the attempt.
                    update_Sel_PRF_CB();
                    update_Del_PRF_CB();

                    timer.Interval = 1000;
                    timer.Start();
                }
                catch (Exception)
                {
                    MessageBox.Show("Fail to issue command while adding PRF.");
                }
            }
        }

        /// <summary>
        /// Deletes the entry picked in Del_PRF_CB by sending SPF=1 followed by its list index;
        /// index 3 gives SPF=13. First it asks ?SPF which entry is in use, and if that is the one
        /// being deleted the table controls are locked with DisableLUT.
        /// </summary>
        private void Del_PRF_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                timer.Stop();

                stemp = ProcCMD("?SPF");
                int i = 0;
                // A reply that is not an integer leaves i at 0, so deleting entry 0 then also
                // locks the table.
                int.TryParse(stemp, out i);
                if (i == Del_PRF_CB.SelectedIndex)
                {
                    DisableLUT();
                }

                // With nothing selected SelectedIndex is -1, and the text sent becomes SPF=1-1.
                stemp = ProcCMD("SPF=1" + Del_PRF_CB.SelectedIndex.ToString());


                if (stemp.Substring(0, 5) == "ERROR")
                {

                    MessageBox.Show("ERROR returns");
                }

                update_Sel_PRF_CB();
                update_Del_PRF_CB();

                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                MessageBox.Show("Fail to issue command while deleting PRF.");
            }
        }

        private void Sel_PRF_CB_DropDownClosed(object sender, EventArgs e)
        {
            // The flag is consumed here: setting it false elsewhere makes only the next close skip
            // the command, after which it is true again.
            if (Sel_PRF_CB_handle)
            {
                Sel_PRF_CB_Handle();
            }
            Sel_PRF_CB_handle = true;
        }

        /// <summary>
        /// Switches the device to the PRF shown in Sel_PRF_CB. async void keeps the UI running
        /// during the settle delay, and exceptions after the await are still caught because the
        /// await sits inside the try.
        /// </summary>
        private async void Sel_PRF_CB_Handle()
        {
            try
            {
                timer.Stop();

                // Locking comes before any check, so a refused, invalid or BUSY choice also leaves
                // the table and the position list locked.
                DisableLUT();

                // An entry whose text is 000000 is refused without sending anything.
                if (Sel_PRF_CB.Text == "000000")
                {

                    MessageBox.Show("Invalid item in PRF CB returns");
                }
                else
                {
                    int i = 0;
                    if (int.TryParse(Sel_PRF_CB.Text, out i))
                    {
                        // The text is parsed and formatted again, which drops leading zeros:
                        // 001000 is sent as PRF=1000.
                        stemp = ProcCMD("PRF=" + i.ToString());

                        // Only four characters are compared here; a reply shorter than four
                        // characters throws and ends in the catch.
                        if (stemp.Substring(0, 4) == "BUSY")
                        {

                            MessageBox.Show("System return BUSY");
                        }
                        else
                        {
                            Sel_PRF_CB.Foreground = Brushes.Red;
                            Sel_PRF_CB.IsEnabled = false;
                            int j = 0;
                            // PRF_delay_t counts seconds: 5 waits 5000 ms, 0 does not wait and
                            // non-integer text waits 3000 ms. A negative number gives a negative
                            // delay, which Task.Delay rejects by throwing, so the catch runs with
                            // the list still disabled and red.
                            if (int.TryParse(PRF_delay_t.Text, out j))
                            {

                                // Nothing between the stop above and this point restarts the
                                // timer, so it stays off for the whole wait.
                                await Task.Delay(j * 1000);
                            }
                            else
                            {

                                await Task.Delay(3000);
                            }

                            Sel_PRF_CB.IsEnabled = true;
                            Sel_PRF_CB.Foreground = Brushes.Black;

                            // ReadLUT and update_Act_Values each stop and restart the timer
                            // themselves, so it runs again from here, before the restart at the
                            // end of this method.
                            ReadLUT();
                            update_Act_Values();

                            // Only the position list is unlocked by this method; the other table
                            // controls stay locked until something such as Select_PSN enables
                            // them.
                            Sel_PSN_CB.IsEnabled = true;
                            Sel_PSN_CB.Foreground = Brushes.Red;
                        }
                    }
                    else
                    {
                        MessageBox.Show("Invalid item in PRF CB returns");
                    }
                }

                // Reached on every path that does not throw, including the 000000, non-integer and
                // BUSY branches.
                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                MessageBox.Show("Fail to issue command while selecting PRF.");
            }
        }

        /// <summary>
        /// Same rule as the rate list, for the operating mode.
        /// </summary>
        private void operating_mode_DropDownClosed(object sender, EventArgs e)
        {
            if (operating_mode_handle)
            {
                operating_mode_Handle();
            }

            operating_mode_handle = true;
        }

        /// <summary>
        /// Sends the chosen mode as WOD= its index. Nothing is sent while no mode is selected.
        /// </summary>
        private void operating_mode_Handle()
        {
            try
            {
                timer.Stop();

                if (operating_mode.SelectedIndex != -1)
                {
                    // The list's order decides the number sent: the first entry sends WOD=0, the
                    // third WOD=2.
                    RES.Text = ProcCMD("WOD=" + operating_mode.SelectedIndex.ToString());
                }

                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                MessageBox.Show("Fail to issue command WOD while selecting operating mode.");
            }
        }

        /// <summary>
        /// Same rule as the rate list, for the indexing mode.
        /// </summary>
        private void Indexing_Mode_CB_DropDownClosed(object sender, EventArgs e)
        {
            if (Indexing_Mode_CB_handle)
            {
                Indexing_Mode_CB_Handle();
            }

            Indexing_Mode_CB_handle = true;
        }

        /// <summary>
        /// Sends the chosen indexing mode as ADX= its index: 0 Manual, 1 Auto.
        /// </summary>
        private void Indexing_Mode_CB_Handle()
        {
            try
            {
                timer.Stop();

                if (Indexing_Mode_CB.SelectedIndex != -1)
                {
                    RES.Text = ProcCMD("ADX=" + Indexing_Mode_CB.SelectedIndex.ToString());
                }

                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                MessageBox.Show("Fail to issue command ADX while selecting indexing mode.");
            }
        }

        private void Sel_PSN_CB_DropDownClosed(object sender, EventArgs e)
        {
            if (Sel_PSN_CB_handle)
            {
                Sel_PSN_CB_Handle();
            }
            Sel_PSN_CB_handle = true;
        }
        /// <summary>
        /// Sends the chosen position as CPN= its list index plus one, so index 2 is sent as CPN=3;
        /// update_Sel_PSN_CB applies the reverse, index = CPN - 1. Index -1, meaning nothing is
        /// chosen, sends nothing.
        /// </summary>
        private async void Sel_PSN_CB_Handle()
        {
            try
            {
                timer.Stop();

                if (Sel_PSN_CB.SelectedIndex == -1 || Sel_PSN_CB.SelectedIndex == 0) //ignore position 0;
                {
                }
                else
                {


                    Sel_PSN_CB.Foreground = Brushes.Red;
                    Sel_PSN_CB.IsEnabled = false;
                    // stemp keeps this reply across the await below; it is a field that other
                    // handlers also write, so a handler the UI thread runs during the wait can
                    // replace the reply checked afterwards.
                    stemp = ProcCMD("CPN=" + (Sel_PSN_CB.SelectedIndex + 1));

                    int j = 0;
                    // Same settle delay and the same rules as the PRF change, read from
                    // PRF_delay_t.
                    if (int.TryParse(PRF_delay_t.Text, out j))
                    {

                        await Task.Delay(j * 1000);
                    }
                    else
                    {

                        await Task.Delay(3000);
                    }

                    Sel_PSN_CB.IsEnabled = true;
                    Sel_PSN_CB.Foreground = Brushes.Black;

                    // The ERROR check comes after the wait and after the list is enabled again; a
                    // reply shorter than five characters throws here, so the Act values and table
                    // are not read and the timer stays stopped.
                    if (stemp.Substring(0, 5) == "ERROR")
                    {

                        MessageBox.Show("ERROR returns");
                    }

                    // Act values and the table are read before Select_PSN runs; both helpers
                    // restart the timer before this method does.
                    update_Act_Values();
                    ReadLUT();

                    // Select_PSN is the second half of the choice: PSN=, the Act and Set values,
                    // and the table unlocked, or the 'Selection failed' message on BUSY.
                    Select_PSN(this, EventArgs.Empty);
                }

                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                MessageBox.Show("Fail to issue command while selecting PSN.");
            }
        }


        /// <summary>
        /// Refreshes the three lists in turn: ten SPF= queries for each PRF list, one ?SPF for the
        /// current entry and one ?CPN for the position, 22 commands in all.
        /// </summary>
        private void UpdateList_Click(object sender, RoutedEventArgs e)
        {

            update_Del_PRF_CB();
            update_Sel_PRF_CB();
            update_Sel_PSN_CB();
        }

        /// <summary>
        /// Rebuilds Sel_PRF_CB from ten queries, SPF=000000 to SPF=000009, one per slot, adding
        /// each reply as the item text, then selects the slot that ?SPF reports as current.
        /// </summary>
        private void update_Sel_PRF_CB()
        {
            try
            {
                timer.Stop();
                Sel_PRF_CB.Items.Clear();

                for (int i = 0; i < 10; i++)
                {
                    stemp = ProcCMD("SPF=00000" + i.ToString());
                    Sel_PRF_CB.Items.Add(stemp);
                }

                stemp = ProcCMD("?SPF");
                int j;
                // A reply that is not an integer leaves j at 0 and selects the first slot. Setting
                // SelectedIndex in code does not open or close the drop-down, so DropDownClosed
                // does not fire and no PRF= is sent.
                int.TryParse(stemp, out j);
                Sel_PRF_CB.SelectedIndex = j;

                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                MessageBox.Show("Select PRF list update error.");
            }
        }

        /// <summary>
        /// Runs the same ten queries as update_Sel_PRF_CB, so both lists hold the same entries in
        /// the same order; this one selects slot 0 instead of the current slot.
        /// </summary>
        private void update_Del_PRF_CB()
        {
            try
            {
                timer.Stop();

                Del_PRF_CB.Items.Clear();

                for (int i = 0; i < 10; i++)
                {
                    stemp = ProcCMD("SPF=00000" + i.ToString());
                    Del_PRF_CB.Items.Add(stemp);
                }

                Del_PRF_CB.SelectedIndex = 0;
                timer.Interval = 1000;
                timer.Start();

            }
            catch (Exception)
            {
                MessageBox.Show("Delete PRF list update error.");
            }
        }

        /// <summary>
        /// Does not rebuild the items; it only moves the selection to the position ?CPN reports,
        /// minus one, so a reply of 3 selects index 2 and a reply of 1 selects index 0.
        /// </summary>
        private void update_Sel_PSN_CB()
        {
            try
            {
                timer.Stop();

                stemp = ProcCMD("?CPN");
                int i = 0;
                if (int.TryParse(stemp, out i))
                {
                    Sel_PSN_CB.SelectedIndex = i - 1;
                }
                else
                {
                    MessageBox.Show("CPN value invalid.");
                }

                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                MessageBox.Show("PSN List update error.");
            }
        }

        /// <summary>
        /// Reads four values into Act_1 to Act_4 with ?IS1, ?IS2, ?IS3 and ?MCP. Set_1 to Set_3
        /// write with ID1= to ID3=, so only the fourth value uses the same name for writing and
        /// reading.
        /// </summary>
        private void update_Act_Values()
        {
            try
            {
                timer.Stop();

                Act_1.Text = ProcCMD("?IS1");
                Act_2.Text = ProcCMD("?IS2");
                Act_3.Text = ProcCMD("?IS3");
                Act_4.Text = ProcCMD("?MCP");

                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                MessageBox.Show("Fail to issue command while updating Act values.");
            }
        }

        /// <summary>
        /// Runs the same four queries as update_Act_Values but fills the Set boxes, replacing
        /// anything typed in them.
        /// </summary>
        private void update_Set_Values()
        {
            try
            {
                timer.Stop();

                Set_1.Text = ProcCMD("?IS1");
                Set_2.Text = ProcCMD("?IS2");
                Set_3.Text = ProcCMD("?IS3");
                Set_4.Text = ProcCMD("?MCP");

                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                MessageBox.Show("Fail to issue command while updating Set values.");
            }
        }

        private void UpdateLUT_Click(object sender, RoutedEventArgs e)
        {
            ReadLUT();
        }

        /// <summary>
        /// Unlocks the table controls, the reverse of DisableLUT except that Sel_PSN_CB is left as
        /// it is.
        /// </summary>
        private void EnableLUT()
        {
            Update_Act_Value.IsEnabled = true;
            Save_LUT.IsEnabled = true;
            Load_row_1.IsEnabled = true;
            Load_row_2.IsEnabled = true;
            Load_row_3.IsEnabled = true;
            Load_row_4.IsEnabled = true;
            Load_row_5.IsEnabled = true;
            Load_row_6.IsEnabled = true;
            Load_row_7.IsEnabled = true;
            Load_row_8.IsEnabled = true;
            Load_row_9.IsEnabled = true;
            Load_row_10.IsEnabled = true;
            UpdateLUT.IsEnabled = true;
            Get_EST.IsEnabled = true;
            Set_1.IsEnabled = true;
            Set_2.IsEnabled = true;
            Set_3.IsEnabled = true;
            Set_4.IsEnabled = true;
            CopyRow1.IsEnabled = true;

        }

        /// <summary>
        /// Locks the controls EnableLUT unlocks and also locks Sel_PSN_CB, coloured red; it sends
        /// no command and leaves the timer alone.
        /// </summary>
        private void DisableLUT()
        {
            Sel_PSN_CB.Foreground = Brushes.Red;
            Sel_PSN_CB.IsEnabled = false;

            Update_Act_Value.IsEnabled = false;
            Save_LUT.IsEnabled = false;
            Load_row_1.IsEnabled = false;
            Load_row_2.IsEnabled = false;
            Load_row_3.IsEnabled = false;
            Load_row_4.IsEnabled = false;
            Load_row_5.IsEnabled = false;
            Load_row_6.IsEnabled = false;
            Load_row_7.IsEnabled = false;
            Load_row_8.IsEnabled = false;
            Load_row_9.IsEnabled = false;
            Load_row_10.IsEnabled = false;
            UpdateLUT.IsEnabled = false;
            Get_EST.IsEnabled = false;
            Set_1.IsEnabled = false;
            Set_2.IsEnabled = false;
            Set_3.IsEnabled = false;
            Set_4.IsEnabled = false;
            CopyRow1.IsEnabled = false;
        }

        /// <summary>
        /// Reads 40 table cells for the current PRF slot. The slot number from ?SPF picks a block
        /// of 44 addresses, and the loop reads offsets 4 to 43 of that block, one LUT= query each,
        /// into a grid of ten rows (1 to 9 and X) by four columns.
        /// </summary>
        private void ReadLUT()
        {
            try
            {
                timer.Stop();

                stemp = ProcCMD("?SPF");
                int base_addr;
                // A reply that is not an integer leaves base_addr at 0, so slot 0's block is read.
                int.TryParse(stemp, out base_addr);
                // 206 is the reply the code treats as a PRF that has no slot; this early return
                // restarts the timer itself because it skips the restart at the end.
                if (base_addr == 206)
                {
                    MessageBox.Show("Current PRF is not in LUT");
                    timer.Interval = 1000;
                    timer.Start();
                    return;
                }
                // Slot 2 gives 2 * 44 + 4 = 92, so addresses 92 to 131 are read; slot 9 gives 400
                // to 439.
                base_addr = base_addr * 44 + 4;
                for (int i = 0; i < 40; i++)
                {
                    // PadLeft only adds characters, so 92 is sent as LUT=700092 while an address
                    // of 1000 or more would keep all four digits.
                    stemp = ProcCMD("LUT=700" + base_addr.ToString().PadLeft(3, '0'));//pad 0 to make it 3 digits.
                    base_addr++;
                    // Reading i lands in row i / 4 + 1 and column i % 4 + 1, with the tenth row
                    // named X: i = 0 fills DATA11, i = 5 fills DATA22 and i = 39 fills DATAX4.
                    switch (i)
                    {
                        case 0: DATA11.Text = stemp; break;
                        case 1: DATA12.Text = stemp; break;
                        case 2: DATA13.Text = stemp; break;
                        case 3: DATA14.Text = stemp; break;
                        case 4: DATA21.Text = stemp; break;
                        case 5: DATA22.Text = stemp; break;
                        case 6: DATA23.Text = stemp; break;
                        case 7: DATA24.Text = stemp; break;
                        case 8: DATA31.Text = stemp; break;
                        case 9: DATA32.Text = stemp; break;
                        case 10: DATA33.Text = stemp; break;
                        case 11: DATA34.Text = stemp; break;
                        case 12: DATA41.Text = stemp; break;
                        case 13: DATA42.Text = stemp; break;
                        case 14: DATA43.Text = stemp; break;
                        case 15: DATA44.Text = stemp; break;
                        case 16: DATA51.Text = stemp; break;
                        case 17: DATA52.Text = stemp; break;
                        case 18: DATA53.Text = stemp; break;
                        case 19: DATA54.Text = stemp; break;
                        case 20: DATA61.Text = stemp; break;
                        case 21: DATA62.Text = stemp; break;
                        case 22: DATA63.Text = stemp; break;
                        case 23: DATA64.Text = stemp; break;
                        case 24: DATA71.Text = stemp; break;
                        case 25: DATA72.Text = stemp; break;
                        case 26: DATA73.Text = stemp; break;
                        case 27: DATA74.Text = stemp; break;
                        case 28: DATA81.Text = stemp; break;
                        case 29: DATA82.Text = stemp; break;
                        case 30: DATA83.Text = stemp; break;
                        case 31: DATA84.Text = stemp; break;
                        case 32: DATA91.Text = stemp; break;
                        case 33: DATA92.Text = stemp; break;
                        case 34: DATA93.Text = stemp; break;
                        case 35: DATA94.Text = stemp; break;
                        case 36: DATAX1.Text = stemp; break;
                        case 37: DATAX2.Text = stemp; break;
                        case 38: DATAX3.Text = stemp; break;
                        case 39: DATAX4.Text = stemp; break;
                        default: DATA11.Text = "Defaul"; break;
                    }

                }

                timer.Interval = 1000;
                timer.Start();
            }
            catch (Exception)
            {
                MessageBox.Show("Read LUT Error.");
            }
        }

        private void Update_Act_Value_Click(object sender, RoutedEventArgs e)
        {
            update_Act_Values();
        }

        /// <summary>
        /// Enter sends the Set_1 text unchanged as ID1=, with no local check, so the device's reply
        /// decides whether it is accepted. The Act fields, not Set_1, are read back afterwards.
        /// </summary>
        private void Set_1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    timer.Stop();

                    stemp = ProcCMD("ID1=" + Set_1.Text);
                    // A reply shorter than five characters throws here and ends in the catch, with
                    // the timer still stopped.
                    if (stemp.Substring(0, 5) == "ERROR")
                    {

                        MessageBox.Show("System return ERROR.");
                    }

                    // Selecting the whole text lets the next value typed replace it.
                    Set_1.SelectAll();

                    update_Act_Values();

                    timer.Interval = 1000;
                    timer.Start();
                }
                catch (Exception)
                {
                    MessageBox.Show("Fail to issue command set 1.");
                }
            }
        }

        /// <summary>
        /// Same as Set_1, sending ID2= and reading the Act fields back.
        /// </summary>
        private void Set_2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    timer.Stop();

                    stemp = ProcCMD("ID2=" + Set_2.Text);
                    if (stemp.Substring(0, 5) == "ERROR")
                    {

                        MessageBox.Show("System return ERROR.");
                    }

                    Set_2.SelectAll();

                    update_Act_Values();

                    timer.Interval = 1000;
                    timer.Start();
                }
                catch (Exception)
                {
                    MessageBox.Show("Fail to issue command set 2.");
                }
            }
        }

        /// <summary>
        /// Same as Set_1, sending ID3= and reading the Act fields back.
        /// </summary>
        private void Set_3_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    timer.Stop();

                    stemp = ProcCMD("ID3=" + Set_3.Text);
                    if (stemp.Substring(0, 5) == "ERROR")
                    {

                        MessageBox.Show("System return ERROR.");
                    }

                    Set_3.SelectAll();

                    update_Act_Values();

                    timer.Interval = 1000;
                    timer.Start();
                }
                catch (Exception)
                {
                    MessageBox.Show("Fail to issue command set 3.");
                }
            }
        }

        /// <summary>
        /// Same frame, but the command is MCP=, the same name that ?MCP reads back into Act_4.
        /// </summary>
        private void Set_4_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                try
                {
                    timer.Stop();

                    stemp = ProcCMD("MCP=" + Set_4.Text);
                    if (stemp.Substring(0, 5) == "ERROR")
                    {

                        MessageBox.Show("System return ERROR.");
                    }

                    Set_4.SelectAll();

                    update_Act_Values();

                    timer.Interval = 1000;
                    timer.Start();
                }
                catch (Exception)
                {
                    MessageBox.Show("Fail to issue command set 4.");
                }
            }
        }
    }
}
