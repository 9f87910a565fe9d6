/*
 * Calls the service program's Main with each command-line switch and checks the first words of the
 * message box it shows. The box is modal, so a WinForms timer ticking inside its message loop
 * reads the private msgbox_text field of any open form that has one and closes that form, which
 * lets Main return.
 */
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace ValleVan.DRT.Tests
{
    public class ServiceSwitchTests
    {
        /// <summary>Runs the program's Main with one switch and gives the text of the message box it showed (closed at once).</summary>
        static string Run(string arg)
        {
            string shown = null;
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    // Only forms with that private field are taken for the box; any other open
                    // form is skipped.
                    FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    if (text == null) continue;
                    shown = (string)text.GetValue(f);
                    f.Close();
                }
            };
            timer.Start();
            // Invoke blocks until Main returns. The timer keeps ticking meanwhile because the box
            // pumps messages on this thread.
            typeof(ValleVan.DrtService.DRT).Assembly.EntryPoint.Invoke(null, new object[] { new[] { arg } });
            timer.Stop();
            return shown;
        }

        [Theory]
        [InlineData("-install", "Der Dienst wurde erfolgreich installiert.")]
        [InlineData("-UNINSTALL", "Der Dienst wurde erfolgreich deinstalliert.")]
        [InlineData("-START", "Beim Start ist ein Fehler aufgetreten:")]
        [InlineData("-STOP", "Beim Stoppen ist ein Fehler aufgetreten:")]
        [InlineData("-STATUS", "Der Dienst ist nicht installiert.")]
        [InlineData("-HELP", "Zum installieren, deinstallieren usw.")]
        public void EachSwitchRunsItsServiceHelperPathAndSaysWhatHappened(string arg, string start)
        {
            string shown = Run(arg);
            Assert.NotNull(shown);
            // Only the start is compared, because the start and stop messages go on with the error
            // text.
            Assert.StartsWith(start, shown);
        }
    }
}
