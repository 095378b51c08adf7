/*
 * Shared helpers for tests that run one after another: a per-process temporary folder, the
 * settings path, a wait that pumps messages, a timer that closes framework forms, a control lookup
 * and ffmpeg/ffprobe runners.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MovieJoiner.Tests
{
    // Shared by the tests: a temporary folder, the settings file, message loop helpers and ffmpeg.
    static class TestEnv
    {
        /// <summary>
        /// The process id in the name keeps separate runs from sharing clips; the static
        /// constructor creates the folder once.
        /// </summary>
        public static readonly string Dir = Path.Combine(Path.GetTempPath(), "moviejoiner-tests-" + Process.GetCurrentProcess().Id);
        public const string PrivaRen = @"HKEY_CURRENT_USER\SOFTWARE\PrivaRen\";

        static TestEnv()
        {
            Directory.CreateDirectory(Dir);
        }

        // test.runsettings points the user's folders (registry, application data) at a test folder.
        public static string Settings
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MovieJoiner.xml"); }
        }

        /// <summary>
        /// DoEvents is needed because the join's callbacks post to this thread, so joinEnded never
        /// runs without pumping. The wait fails after the timeout, 60 s by default.
        /// </summary>
        public static void WaitFor(Func<bool> done, int seconds = 60)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done())
            {
                Assert.True(DateTime.Now < end, "timed out");
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
        }

        // Closes every message box while it runs and returns their captions.
        public static List<string> CloseMessageBoxes(out Timer timer)
        {
            List<string> captions = new List<string>();
            timer = new Timer { Interval = 100 };
            timer.Tick += delegate
            {
                // Copies the collection first, because closing a form removes it from
                // Application.OpenForms.
                Form[] forms = new Form[Application.OpenForms.Count];
                ((System.Collections.ICollection)Application.OpenForms).CopyTo(forms, 0);
                foreach (Form form in forms)
                    if (form.GetType().Assembly == typeof(Form).Assembly)
                    {
                        captions.Add(form.Text);
                        form.Close();
                    }
            };
            timer.Start();
            return captions;
        }

        public static T Find<T>(Form form, string name) where T : Control
        {
            // Searches child controls at every depth by Name and takes the first match; no match
            // throws.
            return (T)form.Controls.Find(name, true)[0];
        }

        public static string Run(string program, string arguments)
        {
            ProcessStartInfo info = new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (Process process = Process.Start(info))
            {
                // Both streams are read to the end before waiting; only stdout is returned,
                // trimmed.
                string output = process.StandardOutput.ReadToEnd();
                process.StandardError.ReadToEnd();
                process.WaitForExit();
                return output.Trim();
            }
        }

        // A clip of a second from ffmpeg's test sources: mpeg4 video with mp2 audio.
        public static string Clip(string name, string size)
        {
            string file = Path.Combine(Dir, name);
            // -y overwrites an existing clip: one second of a test pattern at 25 fps with a sine
            // tone.
            Run("ffmpeg", "-y -v error -f lavfi -i testsrc=size=" + size + ":rate=25:duration=1 -f lavfi -i sine=duration=1 -c:v mpeg4 -c:a mp2 \"" + file + "\"");
            return file;
        }

        public static string Probe(string file, string entries)
        {
            // Only the first video stream is probed. For example, "stream=codec_name,width,height"
            // returns "h264,160,120".
            return Run("ffprobe", "-v error -select_streams v:0 -show_entries " + entries + " -of csv=p=0 \"" + file + "\"");
        }
    }
}
