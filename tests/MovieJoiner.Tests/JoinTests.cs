/*
 * Runs real joins through MainForm with ffmpeg-made clips. Open writes the options to the settings
 * file before constructing the form, because the constructor reads them. Join then blocks until
 * joinBtn is enabled again. Each test checks the output with ffprobe, and some check the list or
 * source files afterwards.
 */
using System.IO;
using System.Windows.Forms;
using AMS.Profile;
using JoinerConverterWF;
using Xunit;

namespace MovieJoiner.Tests
{
    // The join through the main window as Program.Main creates it.
    public unsafe class JoinTests
    {
        MainForm form;

        /// <summary>
        /// showResult is fixed at 0 so no finished join tries to open its output.
        /// </summary>
        MainForm Open(int deleteFiles, int clearList, int sortFiles, int forceEncode)
        {
            ConfigOptions options = new ConfigOptions { showResult = 0, deleteFiles = deleteFiles, clearList = clearList, sortFiles = sortFiles, joinerForceEncode = forceEncode };
            Module1.writeOptions(new Xml(TestEnv.Settings), &options);
            form = new MainForm();
            form.Show();
            return form;
        }

        void Join(string output, params string[] files)
        {
            form.addFiles(files);
            form.join(output);
            // joinBtn comes back only in joinEnded, which runs after every end event, so this
            // waits for the join to end however it ends.
            TestEnv.WaitFor(() => TestEnv.Find<Button>(form, "joinBtn").Enabled);
        }

        int Count => TestEnv.Find<ListBox>(form, "fileList").Items.Count;

        static double Duration(string file) => double.Parse(TestEnv.Probe(file, "format=duration"), System.Globalization.CultureInfo.InvariantCulture);

        [Fact]
        public void MatchingClipsAreCopiedIntoOneFile()
        {
            string a = TestEnv.Clip("copy-a.mkv", "160x120"), b = TestEnv.Clip("copy-b.mkv", "160x120");
            string output = Path.Combine(TestEnv.Dir, "copy.mkv");
            // Delete and clear are on. Identical clips probe alike, so the streams are copied and
            // the output keeps mpeg4.
            using (Open(1, 1, 0, 0))
            {
                Join(output, a, b);
                Assert.Equal(100, TestEnv.Find<ProgressBar>(form, "progressBar").Value);
                Assert.Equal(0, Count);
            }
            // Two one-second clips give about two seconds.
            Assert.InRange(Duration(output), 1.9, 2.2);
            Assert.Equal("mpeg4", TestEnv.Probe(output, "stream=codec_name"));
            Assert.False(File.Exists(a) || File.Exists(b));
        }

        [Fact]
        public void DifferentSizesAreTranscodedToTheFirstSize()
        {
            string output = Path.Combine(TestEnv.Dir, "sizes.mkv");
            using (Open(0, 0, 0, 0))
            {
                // The 320x240 clip differs from the first, so video is transcoded. The list keeps
                // both files because clearList is 0.
                Join(output, TestEnv.Clip("size-a.mkv", "160x120"), TestEnv.Clip("size-b.mkv", "320x240"));
                Assert.Equal(2, Count);
            }
            Assert.Equal("h264,160,120", TestEnv.Probe(output, "stream=codec_name,width,height"));
            Assert.InRange(Duration(output), 1.9, 2.2);
        }

        [Fact]
        public void AlwaysTranscodeTranscodesMatchingClips()
        {
            string output = Path.Combine(TestEnv.Dir, "forced.mkv");
            // forceEncode 1 transcodes even identical clips.
            using (Open(0, 0, 0, 1))
                Join(output, TestEnv.Clip("forced-a.mkv", "160x120"), TestEnv.Clip("forced-b.mkv", "160x120"));
            Assert.Equal("h264", TestEnv.Probe(output, "stream=codec_name"));
        }

        [Fact]
        public void StopEndsTheJoinWithoutOutput()
        {
            string output = Path.Combine(TestEnv.Dir, "stopped.mkv");
            // Forced encoding rules out a plain copy. Stop is pressed right after the thread
            // starts, and the join must end with idle buttons and no output file.
            using (Open(0, 0, 0, 1))
            {
                form.addFiles(new[] { TestEnv.Clip("stop-a.mkv", "160x120"), TestEnv.Clip("stop-b.mkv", "160x120") });
                form.join(output);
                TestEnv.Find<Button>(form, "stopBtn").PerformClick();
                TestEnv.WaitFor(() => TestEnv.Find<Button>(form, "joinBtn").Enabled);
                Assert.False(TestEnv.Find<Button>(form, "stopBtn").Enabled);
            }
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void MissingInputShowsTheErrorAndWritesNothing()
        {
            string output = Path.Combine(TestEnv.Dir, "missing.mkv");
            Timer timer;
            var captions = TestEnv.CloseMessageBoxes(out timer);
            using (timer)
            using (Open(0, 0, 0, 0))
                Join(output, TestEnv.Clip("missing-a.mkv", "160x120"), Path.Combine(TestEnv.Dir, "none.mkv"));
            Assert.Equal(new[] { "Movie Joiner" }, captions);
            Assert.False(File.Exists(output));
        }

        [Fact]
        public void AddedFilesAreSorted()
        {
            using (Open(0, 0, 1, 0))
            {
                // sortFiles 1 sorts without asking.
                form.addFiles(new[] { "b.mkv", "c.mkv", "a.mkv" });
                Assert.Equal(new object[] { "a.mkv", "b.mkv", "c.mkv" }, System.Linq.Enumerable.Cast<object>(TestEnv.Find<ListBox>(form, "fileList").Items));
            }
        }

        [Fact]
        public void ParamsWithoutBuffersAreDisposed()
        {
            // Disposing parameters that never got buffers must not throw.
            new JoinParams().Dispose();
        }
    }
}
