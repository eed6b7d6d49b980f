/*
 * Asks for confirmation while the window is being constructed. On OK it runs a batch file from the
 * temp folder through cmd.exe, shows a thank-you message and opens a survey page. The window then
 * closes itself once it has loaded.
 */
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;

namespace QBInstallv2
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();

            switch (MessageBox.Show("This 3371 fix will attempt to fix your 3371 error.  Do not press OK if you are not getting a 3371 error.\n \n"+
                "When you press OK, this will fix the 3371 error, but it will reset the registration status of all installed versions of QuickBooks "+
                "Desktop.  You will need to re-register all installed versions of QuickBooks Desktop after using the 3371 fix.  Make sure you are "+
                "aware of this, before you press OK.\n \nIf you want to cancel this, press Cancel.", "3371 Error Fix", MessageBoxButton.OKCancel))
            {
                case MessageBoxResult.OK:
                    // cmd.exe expands %temp% itself. Process.Start does not wait for the batch to
                    // finish, so the messages and survey may appear while it is still running.
                    Process.Start("cmd.exe", "/c %temp%\\3371fix.bat");
                    MessageBox.Show("Thank you, a short survey will now open.  Please let us know if this fixed your issue or not!", "3371 Error Fix");
                    Process.Start("https://survey.example/3371-fix");
                    break;
                case MessageBoxResult.Cancel:
                    break;
            }

            // Both dialog results reach this line, and closing waits until the window has loaded.
            Loaded += (sender, e) => Close();
        }       
    }
}
