/*
 * Drives the start-up path, the registration dialog, the About box and the ad line through real
 * forms. Register stores a code and e-mail pair that the dialog rejects, so every test begins
 * unregistered with result -1. Timers click buttons or close forms from inside the message loops
 * that Main or a modal dialog runs.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Aldato;
using JoinerConverterWF;
using Microsoft.Win32;
using Xunit;

namespace MovieJoiner.Tests
{
    // The start, the registration dialog, the About box and the ad line.
    public class DialogTests
    {
        /// <summary>
        /// Registry key the registration dialog reads its stored code and e-mail from.
        /// </summary>
        const string RegPath = TestEnv.PrivaRen + "Movie Joiner";

        // A stored code that does not fit the stored e-mail: the copy stays unregistered.
        static RegisterDlg Register()
        {
            Registry.SetValue(RegPath, "code", new string('0', 64));
            Registry.SetValue(RegPath, "email", "someone@example.com");
            RegisterDlg dialog = new RegisterDlg(19, "Movie Joiner", "unregistered", "http://www.video-tools.example/register.html", null);
            // -1 here shows the stored pair was read and rejected before anything is clicked. Show
            // makes the buttons clickable.
            Assert.Equal(-1, dialog.m_RegResult);
            dialog.Show();
            return dialog;
        }

        [Fact]
        public void StartGoesThroughTheTrialToTheMainWindow()
        {
            // Only the stored pair is needed, so Main itself meets an unregistered copy and shows
            // its own dialog.
            Register().Dispose();
            List<string> seen = new List<string>();
            using (Timer timer = new Timer { Interval = 200 })
            {
                // Each tick handles just the first open form: it presses Try on the dialog and
                // closes anything else. Closing MainForm ends Application.Run.
                timer.Tick += delegate
                {
                    foreach (Form form in Application.OpenForms)
                    {
                        seen.Add(form.Name);
                        if (form is RegisterDlg) TestEnv.Find<Button>(form, "tryBtn").PerformClick();
                        else form.Close();
                        break;
                    }
                };
                timer.Start();
                // Runs Program.Main on the test thread; it returns once MainForm closes.
                typeof(MainForm).Assembly.EntryPoint.Invoke(null, null);
            }
            Assert.Equal(new[] { "RegisterDlg", "MainForm" }, seen);
        }

        [Fact]
        public void TryGoesOnInTrialAndExitQuits()
        {
            using (RegisterDlg dialog = Register())
            {
                TestEnv.Find<Button>(dialog, "tryBtn").PerformClick();
                // Try gives 0, so Main goes on; Exit keeps -1, so Main returns.
                Assert.Equal(0, dialog.m_RegResult);
            }
            using (RegisterDlg dialog = Register())
            {
                TestEnv.Find<Button>(dialog, "exitBtn").PerformClick();
                Assert.Equal(-1, dialog.m_RegResult);
            }
        }

        [Fact]
        public void RegisterRefusesAnEmailThatDoesNotFitTheCode()
        {
            Timer timer;
            List<string> captions = TestEnv.CloseMessageBoxes(out timer);
            using (timer)
            using (RegisterDlg dialog = Register())
            {
                TestEnv.Find<TextBox>(dialog, "email").Text = "other@example.com";
                TestEnv.Find<Button>(dialog, "registerBtn").PerformClick();
                // One box captioned Registration is closed. The result stays -1, the dialog stays
                // open and the stored e-mail is unchanged.
                Assert.Equal(new[] { "Registration" }, captions);
                Assert.Equal(-1, dialog.m_RegResult);
                Assert.True(dialog.Visible);
                Assert.Equal("someone@example.com", Registry.GetValue(RegPath, "email", ""));
            }
        }

        [Fact]
        public void AboutShowsPictureAndIconAndOkCloses()
        {
            using (AboutForm form = new AboutForm())
            {
                form.Show();
                Assert.Equal(new Size(26, 26), TestEnv.Find<PictureBox>(form, "pictureBox1").Image.Size);
                Assert.Equal(16, form.Icon.Width);
                TestEnv.Find<Button>(form, "okBtn").PerformClick();
                Assert.False(form.Visible);
            }
        }

        [Fact]
        public void WithoutAStoredListTheMainWindowShowsABuiltInAd()
        {
            // With an empty stored ad list and emptied static arrays, constructing MainForm must
            // fall back to the built-in ads.
            Registry.SetValue(TestEnv.PrivaRen, "ad", "");
            Advertising.m_AdText = new string[0];
            Advertising.m_AdLink = new string[0];
            using (MainForm form = new MainForm())
            {
                Assert.Equal(6, Advertising.m_AdText.Length);
                Assert.DoesNotContain(Advertising.m_AdText, text => text.StartsWith("Movie Joiner"));
                Assert.Contains(TestEnv.Find<LinkLabel>(form, "adLink").Text, Advertising.m_AdText);
            }
            // The first built-in link is checked verbatim.
            Assert.Equal("http://a.video-tools.example/cgi-bin/c?a=2&u=http://www.video-tools.example/dvd-converter.html", Advertising.m_AdLink[0]);
        }
    }
}
