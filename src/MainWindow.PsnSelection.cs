/*
 * Sends the PSN chosen in the combo box as a command, checks whether the reply reports the device
 * busy, and marks the box red or black to match. On success it refreshes the actual and set values
 * and calls EnableLUT, and on either reply it restarts the shared timer at one second.
 */
using System;
using System.Drawing;
using System.IO.Ports;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace StyleWindow
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Static, so every MainWindow instance shares this one timer.
        /// </summary>
        private static System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
        private async void Select_PSN(object sender, EventArgs e)
        {
            try
            {
                // Paused while the command is sent; both reply paths restart it at 1000 ms.
                timer.Stop();
                // The zero-based index becomes a one-based number, so index 0 sends "PSN=1".
                stemp = ProcCMD("PSN=" + (Sel_PSN_CB.SelectedIndex + 1));

                // A reply shorter than four characters makes Substring throw, which lands in the
                // catch below.
                if(stemp.Substring(0,4) == "BUSY")
                {
                    Sel_PSN_CB.Foreground = System.Windows.Media.Brushes.Red;
                    System.Windows.MessageBox.Show("Selection failed. Please wait 5 seconds and select again!");
                    timer.Interval = 1000;
                    timer.Start();
                }
                else
                {
                    Sel_PSN_CB.Foreground = System.Windows.Media.Brushes.Black;
                    // Runs only after a reply that does not start with BUSY.
                    update_Act_Values();
                    update_Set_Values();
                    EnableLUT();
                    timer.Interval = 1000;
                    timer.Start();
                }
            }
            catch (Exception)
            {
                System.Windows.MessageBox.Show("Fail to issue command while selecting PSN.");
            }
        }
    }
}
