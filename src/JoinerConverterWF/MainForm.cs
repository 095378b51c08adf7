/*
 * Runs the joiner's main window. The constructor loads the options from an XML settings file into
 * unmanaged memory, which OptionsForm later edits through the same pointer, and it picks one ad.
 * Add fills the file list, sorted if the options say so. Join probes every file with ffprobe,
 * fills joinParams and starts a background thread. The join reports back through three delegates
 * that marshal onto the UI thread, and its end event runs joinEnded, which applies the after-join
 * options, replaces joinParams and re-enables the buttons.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using AMS.Profile;
using Aldato;

namespace JoinerConverterWF
{
	/// <summary>
	/// The main window: the list of files to join, the join with its progress, the options,
	/// the About box and one ad.
	/// </summary>
	public class MainForm : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox fileList;
		private System.Windows.Forms.Button addBtn;
		private System.Windows.Forms.Button joinBtn;
		private System.Windows.Forms.Button stopBtn;
		private System.Windows.Forms.Button optionsBtn;
		private System.Windows.Forms.Button aboutBtn;
		private System.Windows.Forms.ProgressBar progressBar;
		private System.Windows.Forms.LinkLabel adLink;
		/// <summary>
		/// Five option values in memory from Marshal.AllocHGlobal. Only this pointer is handed to
		/// readOptions and OptionsForm, so choices confirmed there reach the next add or join
		/// without rereading the file.
		/// </summary>
		unsafe ConfigOptions	*configOptions;
		private Xml	xmlConfig;
		private Advertising advertising;
		/// <summary>
		/// Indexes both Advertising.m_AdText and m_AdLink, so the link that is clicked matches the
		/// text shown.
		/// </summary>
		private int adIndex;
		/// <summary>
		/// Kept for joinEnded, which opens this file when the showResult option says yes.
		/// </summary>
		private string outputFile;

		public unsafe MainForm()
		{
			InitializeComponent();
			this.xmlConfig = new Xml(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "MovieJoiner.xml"));
			// readOptions fills the block in place; missing entries take their defaults (2, 0, 1,
			// 1, 0 in field order).
			this.configOptions = (ConfigOptions*)Marshal.AllocHGlobal(sizeof(ConfigOptions));
			Module1.readOptions(this.xmlConfig, this.configOptions);

			this.advertising = new Advertising(19, "4.01");
			// Constructing Advertising fills the static lists; DialogTests sees six built-in
			// entries when none are stored. An empty list leaves the link without text.
			if (Advertising.m_AdText.Length > 0) {
				this.adIndex = new Random().Next(Advertising.m_AdText.Length);
				this.adLink.Text = Advertising.m_AdText[this.adIndex];
			}
			// fixed pins both strings so their characters can be passed by pointer for the length
			// of the call.
			fixed (char* message = "A new version of Movie Joiner is available. Download it now?", url = "http://www.video-tools.example/video-joiner.html") {
				this.advertising.CheckForUpdate(message, url);
			}
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// The Name values matter outside the designer, because the tests look controls up by them.
		/// </summary>
		private void InitializeComponent()
		{
			this.fileList = new System.Windows.Forms.ListBox();
			this.addBtn = new System.Windows.Forms.Button();
			this.joinBtn = new System.Windows.Forms.Button();
			this.stopBtn = new System.Windows.Forms.Button();
			this.optionsBtn = new System.Windows.Forms.Button();
			this.aboutBtn = new System.Windows.Forms.Button();
			this.progressBar = new System.Windows.Forms.ProgressBar();
			this.adLink = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// fileList
			// 
			this.fileList.HorizontalScrollbar = true;
			this.fileList.Location = new System.Drawing.Point(12, 12);
			this.fileList.Name = "fileList";
			this.fileList.Size = new System.Drawing.Size(400, 160);
			this.fileList.TabIndex = 0;
			// 
			// addBtn
			// 
			this.addBtn.Location = new System.Drawing.Point(12, 180);
			this.addBtn.Name = "addBtn";
			this.addBtn.Size = new System.Drawing.Size(72, 25);
			this.addBtn.TabIndex = 1;
			this.addBtn.Text = "Add";
			this.addBtn.Click += new System.EventHandler(this.addBtn_Click);
			// 
			// joinBtn
			// 
			this.joinBtn.Location = new System.Drawing.Point(94, 180);
			this.joinBtn.Name = "joinBtn";
			this.joinBtn.Size = new System.Drawing.Size(72, 25);
			this.joinBtn.TabIndex = 2;
			this.joinBtn.Text = "Join";
			this.joinBtn.Click += new System.EventHandler(this.joinBtn_Click);
			// 
			// stopBtn
			// 
			this.stopBtn.Enabled = false;
			this.stopBtn.Location = new System.Drawing.Point(176, 180);
			this.stopBtn.Name = "stopBtn";
			this.stopBtn.Size = new System.Drawing.Size(72, 25);
			this.stopBtn.TabIndex = 3;
			this.stopBtn.Text = "Stop";
			this.stopBtn.Click += new System.EventHandler(this.stopBtn_Click);
			// 
			// optionsBtn
			// 
			this.optionsBtn.Location = new System.Drawing.Point(258, 180);
			this.optionsBtn.Name = "optionsBtn";
			this.optionsBtn.Size = new System.Drawing.Size(72, 25);
			this.optionsBtn.TabIndex = 4;
			this.optionsBtn.Text = "Options";
			this.optionsBtn.Click += new System.EventHandler(this.optionsBtn_Click);
			// 
			// aboutBtn
			// 
			this.aboutBtn.Location = new System.Drawing.Point(340, 180);
			this.aboutBtn.Name = "aboutBtn";
			this.aboutBtn.Size = new System.Drawing.Size(72, 25);
			this.aboutBtn.TabIndex = 5;
			this.aboutBtn.Text = "About";
			this.aboutBtn.Click += new System.EventHandler(this.aboutBtn_Click);
			// 
			// progressBar
			// 
			this.progressBar.Location = new System.Drawing.Point(12, 214);
			this.progressBar.Name = "progressBar";
			this.progressBar.Size = new System.Drawing.Size(400, 20);
			this.progressBar.TabIndex = 6;
			// 
			// adLink
			// 
			this.adLink.Location = new System.Drawing.Point(12, 242);
			this.adLink.Name = "adLink";
			this.adLink.Size = new System.Drawing.Size(400, 20);
			this.adLink.TabIndex = 7;
			this.adLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.adLink_LinkClicked);
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(424, 270);
			this.Controls.Add(this.fileList);
			this.Controls.Add(this.addBtn);
			this.Controls.Add(this.joinBtn);
			this.Controls.Add(this.stopBtn);
			this.Controls.Add(this.optionsBtn);
			this.Controls.Add(this.aboutBtn);
			this.Controls.Add(this.progressBar);
			this.Controls.Add(this.adLink);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "MainForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Movie Joiner";
			this.ResumeLayout(false);
		}
		#endregion

		// Option 1 is yes, 2 asks the question.
		private bool ask(int option, string question)
		{
			// && binds before ||, so the box only appears for 2. Any other value, such as 0,
			// answers no without asking.
			return option == 1 || option == 2 && MessageBox.Show(this, question, "Movie Joiner", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
		}

		private void addBtn_Click(object sender, System.EventArgs e)
		{
			using (OpenFileDialog dialog = new OpenFileDialog()) {
				dialog.Multiselect = true;
				if (dialog.ShowDialog(this) == DialogResult.OK)
					addFiles(dialog.FileNames);
			}
		}

		public unsafe void addFiles(string[] files)
		{
			this.fileList.Items.AddRange(files);
			// Sorts the whole list, including files added earlier, by full path with Array.Sort's
			// default string order: "b.mkv", "c.mkv", "a.mkv" becomes a, b, c.
			if (ask(configOptions->sortFiles, "Sort the files by name?")) {
				string[] names = new string[this.fileList.Items.Count];
				this.fileList.Items.CopyTo(names, 0);
				Array.Sort(names);
				this.fileList.Items.Clear();
				this.fileList.Items.AddRange(names);
			}
		}

		private void joinBtn_Click(object sender, System.EventArgs e)
		{
			// Fewer than two files does nothing, not even a dialog.
			if (this.fileList.Items.Count < 2)
				return;
			using (SaveFileDialog dialog = new SaveFileDialog()) {
				if (dialog.ShowDialog(this) == DialogResult.OK)
					join(dialog.FileName);
			}
		}

		/// <summary>
		/// Probes the inputs, fills the join parameters and starts the join thread.
		/// </summary>
		public unsafe void join(string output)
		{
			int count = this.fileList.Items.Count;
			JoinParams joinParams = JoinerTranscoder.joinParams;
			// Both pointer arrays have 505 slots. Each slot is set to null below, so slots past
			// the input count read as null, and audioResample stays all null.
			joinParams.inputFiles = (sbyte**)Marshal.AllocHGlobal(505 * sizeof(sbyte*));
			joinParams.audioResample = (AudioResampleInfo**)Marshal.AllocHGlobal(505 * sizeof(AudioResampleInfo*));
			joinParams.outputFormat = (FormatInfo*)Marshal.AllocHGlobal(sizeof(FormatInfo));
			for (int i = 0; i < 505; i++) {
				joinParams.inputFiles[i] = null;
				joinParams.audioResample[i] = null;
			}
			joinParams.nb_inputFiles = count;
			// A forced encode turns both copies off from the start. The &= in the loop can only
			// turn them off further, never back on.
			joinParams.videoStreamCopy = configOptions->joinerForceEncode != 1;
			joinParams.audioStreamCopy = configOptions->joinerForceEncode != 1;
			joinParams.totalDuration = 0;

			string[] first = null;
			for (int i = 0; i < count; i++) {
				string file = (string)this.fileList.Items[i];
				joinParams.inputFiles[i] = (sbyte*)Marshal.StringToHGlobalAnsi(file);
				string[] info = probe(file);
				if (first == null)
					first = info;
				// A file keeps stream copy only if its first video line (codec, type, width,
				// height) equals the first file's exactly. For example, "mpeg4,video,160,120"
				// against "mpeg4,video,320,240" forces a transcode.
				joinParams.videoStreamCopy &= info[1] == first[1];
				joinParams.audioStreamCopy &= info[2] == first[2];
				double duration;
				// Duration is in seconds and is summed as microseconds, so two 1.0 s clips give
				// 2000000. Text that doesn't parse, such as "" for an unreadable file, adds
				// nothing.
				if (double.TryParse(info[0], NumberStyles.Float, CultureInfo.InvariantCulture, out duration))
					joinParams.totalDuration += (long)(duration * 1000000);
			}

			FormatInfo format = new FormatInfo();
			sbyte* name = (sbyte*)Marshal.StringToHGlobalAnsi(output);
			// strcpy_s copies at most 259 bytes plus the terminator, so a longer path is cut. The
			// temporary ANSI copy can be freed right after.
			Module1.strcpy_s(format.fileName, 260, name);
			Module1.free(name);
			// The joiner uses the first file's size: "mpeg4,video,160,120" gives 160 and 120.
			// Without a video line the split gives one element, and width and height stay 0.
			string[] video = first[1].Split(',');
			if (video.Length > 3) {
				int.TryParse(video[2], out format.width);
				int.TryParse(video[3], out format.height);
			}
			joinParams.setParams(&format);

			joinParams.progressDel = new ProgressDelegate(this.joinProgress);
			joinParams.messageDel = new MessageDelegate(this.joinMessage);
			joinParams.eventDel = new EventDelegate(this.joinEvent);

			this.outputFile = output;
			this.progressBar.Value = 0;
			setButtons(false);
			// Cleared before the thread starts, so a Stop pressed during an earlier join doesn't
			// end this one at once.
			JoinerTranscoder.stopProcess = false;
			joinParams.joinThread = new Thread(new ThreadStart(JoinThread.ThreadProc));
			// A background thread doesn't keep the process alive once the window has closed.
			joinParams.joinThread.IsBackground = true;
			joinParams.joinThread.Start();
		}

		/// <summary>
		/// Asks ffprobe for the duration, the first video stream (codec,video,width,height) and
		/// the first audio stream (codec,audio,sample rate,channels) of the file.
		/// </summary>
		private static string[] probe(string file)
		{
			// With csv=p=0 the duration prints alone on its line, and each stream line lists the
			// codec name then the type. The path is wrapped in double quotes.
			ProcessStartInfo info = new ProcessStartInfo("ffprobe", "-v error -show_entries format=duration:stream=codec_name,codec_type,width,height,sample_rate,channels -of csv=p=0 \"" + file + "\"");
			info.UseShellExecute = false;
			info.CreateNoWindow = true;
			info.RedirectStandardOutput = true;
			info.RedirectStandardError = true;
			string[] result = new string[] { "", "", "" };
			using (Process ffprobe = Process.Start(info)) {
				string line;
				// Only the first video line and the first audio line are kept. A file ffprobe
				// can't read yields three empty strings.
				while ((line = ffprobe.StandardOutput.ReadLine()) != null) {
					string[] fields = line.Split(',');
					if (fields.Length == 1)
						result[0] = line;
					else if (fields[1] == "video" && result[1] == "")
						result[1] = line;
					else if (fields[1] == "audio" && result[2] == "")
						result[2] = line;
				}
				ffprobe.WaitForExit();
			}
			return result;
		}

		private void setButtons(bool idle)
		{
			this.addBtn.Enabled = idle;
			this.joinBtn.Enabled = idle;
			this.optionsBtn.Enabled = idle;
			this.stopBtn.Enabled = !idle;
		}

		private void joinProgress(int progress)
		{
			// BeginInvoke queues the update on the UI thread without making the caller wait.
			BeginInvoke(new MethodInvoker(delegate { this.progressBar.Value = progress; }));
		}

		private unsafe void joinMessage(sbyte* error)
		{
			// The message is turned into a managed string before marshalling, so the delegate
			// never touches the native pointer. Invoke blocks the caller until the box is closed.
			string text = Marshal.PtrToStringAnsi((IntPtr)error);
			Invoke(new MethodInvoker(delegate { MessageBox.Show(this, text, "Movie Joiner", MessageBoxButtons.OK, MessageBoxIcon.Error); }));
		}

		private void joinEvent(int eventCode)
		{
			// Every event, whether finished, stopped or failed, is posted to joinEnded on the UI
			// thread.
			BeginInvoke(new EventDelegate(this.joinEnded), eventCode);
		}

		/// <summary>
		/// After a finished join the show-result, delete-files and clear-list options apply;
		/// after every event the parameters are released and the buttons come back.
		/// </summary>
		private unsafe void joinEnded(int eventCode)
		{
			// Only a finished join applies the after-join options; any other event just releases
			// and resets.
			if (eventCode == JoinerTranscoder.JOIN_FINISHED) {
				if (ask(configOptions->showResult, "Open the joined file?"))
					Process.Start(this.outputFile);
				// Deleting comes before clearing, because clearing first would leave no names to
				// delete. Deleted files stay listed unless the list is cleared.
				if (ask(configOptions->deleteFiles, "Delete the source files?"))
					foreach (string file in this.fileList.Items)
						File.Delete(file);
				if (ask(configOptions->clearList, "Clear the file list?"))
					this.fileList.Items.Clear();
			}
			// A fresh JoinParams is put in place, so the next join starts from empty parameters.
			JoinerTranscoder.joinParams.Dispose();
			JoinerTranscoder.joinParams = new JoinParams();
			setButtons(true);
		}

		private void stopBtn_Click(object sender, System.EventArgs e)
		{
			// Only raises the flag; the buttons come back when the join's end event reaches
			// joinEnded.
			JoinerTranscoder.stopProcess = true;
		}

		private unsafe void optionsBtn_Click(object sender, System.EventArgs e)
		{
			using (OptionsForm optionsForm = new OptionsForm(this.xmlConfig, this.configOptions)) {
				optionsForm.ShowDialog(this);
			}
		}

		private void aboutBtn_Click(object sender, System.EventArgs e)
		{
			using (AboutForm aboutForm = new AboutForm()) {
				aboutForm.ShowDialog(this);
			}
		}

		private void adLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			// Uses the same index as the text chosen in the constructor.
			Process.Start(Advertising.m_AdLink[this.adIndex]);
		}
	}
}
