/*
 * Builds a list of product ads and runs an update check for the product whose id and version are
 * passed in. InitAdList reads a newline-separated "id,url,text" buffer from HKCU (or uses a
 * built-in list when the stored buffer is shorter than 10 characters) and appends each entry to
 * the static arrays m_AdText and m_AdLink. CheckForUpdate copies the message and URL and starts
 * CheckForUpdateAction on a background thread. That thread may fetch a new buffer, store it with a
 * timestamp, rebuild the list, and offer the update.
 */
using System;
using System.IO;
using System.Net;
using Microsoft.Win32;

namespace Aldato
{
#pragma warning disable 162
   unsafe public class Advertising : System.ComponentModel.Component
   {
       // Private variables.
		private System.ComponentModel.Container components;
		/// <summary>
		/// Timestamp read from the registry value "time" plus the product id. CheckForUpdateAction
		/// compares it with Module1.time(0) to space out server queries.
		/// </summary>
		public int m_LastUpdate;
		public int m_prodId;
		public string m_sVersion;
		public string m_UpdateMessage;
		public string m_UpdateURL;

		public Advertising(System.ComponentModel.IContainer container)
		{
			///
			/// Required for Windows.Forms Class Composition Designer support
			///
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		/// Only this constructor sets the product id and version and fills the ad list. The
		/// container constructor leaves m_prodId at 0 and m_sVersion at null.
		/// </summary>
		public Advertising(int prodId, string sVer)
		{
			m_prodId = prodId;
			m_sVersion = sVer;

			InitializeComponent();
			InitAdList();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
		}
		#endregion
		/// <summary>
		/// Static, so every instance shares the same ad arrays. Index i of m_AdText pairs with
		/// index i of m_AdLink.
		/// </summary>
		public static string[] m_AdText = new string[] {};
		public static string[] m_AdLink = new string[] {};
		/// <summary>
		/// Once set, it blocks any further update check in the process, for every instance.
		/// </summary>
		public static bool m_bHttpError = false;

		/// <summary>
		/// Each call appends to whatever the arrays already hold. Nothing is cleared first.
		/// </summary>
		public void InitAdList()
		{
			string	buff, ad, id, link, adVer;
			int		index;
			object	data = null;

			buff = null;
			ad = null;
			link = null;
			id = null;

			//Get buffer from registry
			data = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\PrivaRen\", "ad", "");
			if (data != null) {
				buff = (string)data;
			}else{
				buff = "";
			}
			// A missing value yields the default 0, so the first check passes the age test at
			// once.
			data = Microsoft.Win32.Registry.GetValue(@"HKEY_CURRENT_USER\SOFTWARE\PrivaRen\", "time" + string.Format("{0:D}",m_prodId), 0);
			if (data != null) {
				m_LastUpdate = (int)data;
			}else{
				m_LastUpdate = 0;
			}

	        // A stored buffer under 10 characters counts as empty and is replaced by this default
	        // list, one "id,url,text" entry per line.
	        if ( buff.Length < 10 ) {
				buff = "2,http://www.video-tools.example/dvd-converter.html,DVD Converter - rips and converts your DVD video into avi, mpeg files\n";
				buff += "18,http://www.video-tools.example/converter.html,Movie Converter - converts and resizes Avi, Mpeg, Mov, etc. video\n";
				buff += "14,http://www.video-tools.example/3gp-converter.html,3gp Converter - converts video for you mobile\n";
				buff += "13,http://www.video-tools.example/downloader.html,Movie Downloader - searches and downloads video, music, pictures from the site\n";
				buff += "8,http://www.video-tools.example/splitter.html,Movie Splitter - helps you to split movie into small video clips\n";
				buff += "12,http://www.video-tools.example/photo-gallery.html,Photo Gallery - helps you to create photo and video album\n";
				buff += "19,http://www.video-tools.example/video-joiner.html,Movie Joiner - joins several video files into large one";
	        }

            //Fill up list
			while ( buff.Length > 0 ) {
				index = buff.IndexOf("\n");
				// The last entry has no trailing newline, so it is taken whole and the loop ends.
				if ( index > 0 ) {
					ad = buff.Substring(0, index);
					buff = buff.Substring(index+1);
				}else{
					ad = buff;
					buff = "";
				}
				index = ad.IndexOf(",");
				if ( index > 0 ) {
					id = ad.Substring(0, index);
					// Drops the entry for the running product. With m_prodId 19, the "19,..." line
					// is skipped.
					if ( String.Compare(id, string.Format("{0:D}",m_prodId)) == 0 ) { //skip current product
						continue;
					}
					ad = ad.Substring(index+1);
					index = ad.IndexOf(",");
					if ( index > 0 ) {
						// Only the first two commas split a line, so the text keeps its own
						// commas. For the "2,..." line, the id is "2", the URL goes into the link,
						// and the text is everything after the second comma.
						link = "http://a.video-tools.example/cgi-bin/c?a=" + id + "&u=" + ad.Substring(0, index);
						adVer = ad.Substring(index+1);
						// Grows both arrays by one and writes the new pair at the last index,
						// keeping them the same length.
						Array.Resize(ref m_AdText, m_AdText.Length +1);
						Array.Resize(ref m_AdLink, m_AdLink.Length +1);
						m_AdText.SetValue(adVer, m_AdText.Length -1);
						m_AdLink.SetValue(link, m_AdLink.Length -1);
					}
				}
			}
		}

        //Check for updates
		public void CheckForUpdateAction()
		{
			string			sURL, sOS, sr;
			HttpWebResponse ctx;
			Stream			respStream;
			StreamReader	stream;
			WebRequest		http;
			bool			bNew;

			http = null;
			ctx = null;
			respStream = null;
			stream = null;
			sOS = null;
			sr = "";
			bNew = false;

			// Runs only when the stored time is more than 604800 (7*24*60*60) units old and no
			// earlier request has failed.
			if ( Module1.time(0) - m_LastUpdate > 7*24*60*60L && m_bHttpError == false ) {
				sOS = "";
				//LCID 16 bit
				int			Lcid = System.Globalization.CultureInfo.CurrentCulture.LCID;
				// Keeps only the low 16 bits of the LCID. For example, 1033 stays 1033.
				Lcid &= (Lcid & 65535);

				// Query is prodId.lcid.major.minor.version. For example, product 19, LCID 1033, OS
				// 6.1 and version "2.0" give "19.1033.6.1.2.0".
				sOS = string.Format("{0:D}",m_prodId) + "." + string.Format("{0:D}",Lcid) + "." + string.Format("{0:D}",Environment.OSVersion.Version.Major) + "." + 
					string.Format("{0:D}",Environment.OSVersion.Version.Minor) + "." + m_sVersion;

				sURL = "http://a.video-tools.example/cgi-bin/s?p=" + sOS;

				http = WebRequest.Create(sURL);
				try {
					ctx = http.GetResponse() as HttpWebResponse;
					respStream = ctx.GetResponseStream();

					// The reply is decoded as UTF-16 little-endian.
					stream = new StreamReader(respStream, System.Text.Encoding.Unicode);
					sr = stream.ReadToEnd();

					// The length test makes the 10-character Substring safe. A shorter reply
					// changes nothing, not even the timestamp.
					if ( sr.Length > 9 ) {
						string newVer = sr.Substring(0,10);
						// A leading "NEWVERSION" marker is stripped and flags an update. Whatever
						// follows becomes the new ad buffer either way.
						if ( String.Compare(newVer, "NEWVERSION") == 0 ) {
							sr = sr.Substring(10);
							bNew = true;
						}
						string regPath = @"HKEY_CURRENT_USER\SOFTWARE\PrivaRen\";
						// Saves the buffer and the current time as a DWord, then rebuilds the
						// list. The new entries are appended after the old ones.
						Registry.SetValue(regPath, "ad", sr);
						Registry.SetValue(regPath, "time" + string.Format("{0:D}",m_prodId), Module1.time(0), RegistryValueKind.DWord);
						InitAdList();
					}					
				}catch (WebException ) {
					// Network and stream failures are absorbed here. The static flag stops further
					// attempts.
					m_bHttpError = true;
				}catch (IOException ) {
					m_bHttpError = true;
				}finally {
					if (stream != null) {
						stream.Close();
					}
					if (respStream != null) {
						respStream.Close();
					}
					if (ctx != null) {
						ctx.Close();
					}
				}
			}

			// The prompt is shown from the background thread. Answering Yes passes m_UpdateURL to
			// Process.Start.
			if ( bNew ) {
				if ( System.Windows.Forms.MessageBox.Show(m_UpdateMessage, "Update", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.Yes ) {
					System.Diagnostics.Process.Start(m_UpdateURL);
				}
			}
		}

		/// <summary>
		/// The pointers must reference null-terminated strings. They are copied into managed
		/// strings before the thread starts, so the caller's buffers are not read afterwards.
		/// </summary>
		public void CheckForUpdate(char *sMes, char* sURL)
		{
			System.Threading.Thread UpdateThread = null;

			m_UpdateMessage = new string(sMes);
			m_UpdateURL = new string(sURL);

			UpdateThread = new System.Threading.Thread(new System.Threading.ThreadStart(CheckForUpdateAction));
			// As a background thread, it does not keep the process alive at exit.
			UpdateThread.IsBackground = true;
			UpdateThread.Start();
		}
	}
#pragma warning restore 162
}
