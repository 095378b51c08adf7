/*
 * Checks the options round trip. A missing settings file gives the defaults, and the Options
 * dialog shows values from the shared ConfigOptions and writes OK's choices to both the file and
 * the struct. Cancel leaves both unchanged.
 */
using System.IO;
using System.Windows.Forms;
using AMS.Profile;
using JoinerConverterWF;
using Xunit;

namespace MovieJoiner.Tests
{
    public unsafe class OptionsTests
    {
        static int[] Values(ConfigOptions options)
        {
            return new[] { options.showResult, options.deleteFiles, options.clearList, options.sortFiles, options.joinerForceEncode };
        }

        [Fact]
        public void OkSavesTheChoicesAndCancelChangesNothing()
        {
            string file = Path.Combine(TestEnv.Dir, "options.xml");
            ConfigOptions options;
            Module1.readOptions(new Xml(file), &options);
            // The file doesn't exist yet, so every value is readOptions' default.
            Assert.Equal(new[] { 2, 0, 1, 1, 0 }, Values(options));

            options = new ConfigOptions { showResult = 1, deleteFiles = 2, clearList = 0, sortFiles = 2, joinerForceEncode = 1 };
            using (OptionsForm form = new OptionsForm(new Xml(file), &options))
            {
                form.Show();
                foreach (string name in new[] { "showResYes", "deleteFilesAsk", "clearListNo", "sortFilesAsk" })
                    Assert.True(TestEnv.Find<RadioButton>(form, name).Checked, name);
                Assert.True(TestEnv.Find<CheckBox>(form, "forceEncodeCbx").Checked);
                foreach (string name in new[] { "showResNo", "deleteFilesYes", "clearListAsk", "sortFilesNo" })
                    TestEnv.Find<RadioButton>(form, name).Checked = true;
                TestEnv.Find<CheckBox>(form, "forceEncodeCbx").Checked = false;
                TestEnv.Find<Button>(form, "okBtn").PerformClick();
            }
            ConfigOptions saved;
            Module1.readOptions(new Xml(file), &saved);
            Assert.Equal(new[] { 0, 1, 2, 0, 0 }, Values(saved));

            // Snapshot of the saved file, compared whole after Cancel.
            string text = File.ReadAllText(file);
            using (OptionsForm form = new OptionsForm(new Xml(file), &options))
            {
                form.Show();
                TestEnv.Find<RadioButton>(form, "showResYes").Checked = true;
                TestEnv.Find<Button>(form, "cancelBtn").PerformClick();
            }
            Assert.Equal(text, File.ReadAllText(file));
            // options holds OK's choices because the dialog writes through the pointer; the later
            // showResYes click was discarded.
            Assert.Equal(new[] { 0, 1, 2, 0, 0 }, Values(options));
        }
    }
}
