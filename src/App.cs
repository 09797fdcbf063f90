using System;
using System.Windows;

namespace StyleWindow
{
    /// <summary>
    /// The program's start: runs the main window, which builds its controls in code.
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static void Main()
        {
            new App().Run(new MainWindow());
        }
    }
}
