/*
 * Shares one process-wide JoinParams instance and a static stopProcess flag. The constructor is
 * private, so callers work through these static members. doJoin hands the join to ffmpeg.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading.Tasks;

unsafe class JoinerTranscoder : IDisposable
{
    static public JoinParams joinParams = new JoinParams();

    unsafe private JoinerTranscoder()
    {

    }

    private void releaseResources()
    {


    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing) this.releaseResources();
    }
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }


    public static bool stopProcess = false;

    public const int JOIN_FINISHED = 0;
    public const int JOIN_STOPPED = 1;
    public const int JOIN_FAILED = 2;

    /// <summary>
    /// Joins the inputs of joinParams into its output file with ffmpeg. With videoStreamCopy the
    /// concat demuxer copies the video (and the audio with audioStreamCopy); otherwise each input
    /// is scaled to the output size and both streams are transcoded through the concat filter.
    /// Progress, the error text and the closing event go to the callbacks.
    /// </summary>
    public static void doJoin()
    {
        JoinParams p = joinParams;
        string output = Marshal.PtrToStringAnsi((IntPtr)p.outputFormat->fileName);
        string list = null;
        StringBuilder args = new StringBuilder("-y -nostdin -nostats -v error -progress pipe:1 ");
        if (p.videoStreamCopy)
        {
            list = Path.GetTempFileName();
            using (StreamWriter writer = new StreamWriter(list))
                for (int i = 0; i < p.nb_inputFiles; i++)
                    writer.WriteLine("file '" + Marshal.PtrToStringAnsi((IntPtr)p.inputFiles[i]).Replace("'", "'\\''") + "'");
            args.Append("-f concat -safe 0 -i \"" + list + "\" -c:v copy ");
            if (p.audioStreamCopy) args.Append("-c:a copy ");
        }
        else
        {
            StringBuilder filter = new StringBuilder();
            for (int i = 0; i < p.nb_inputFiles; i++)
            {
                args.Append("-i \"" + Marshal.PtrToStringAnsi((IntPtr)p.inputFiles[i]) + "\" ");
                filter.AppendFormat("[{0}:v]scale={1}:{2},setsar=1[v{0}];", i, p.outputFormat->width, p.outputFormat->height);
            }
            for (int i = 0; i < p.nb_inputFiles; i++)
                filter.AppendFormat("[v{0}][{0}:a]", i);
            filter.AppendFormat("concat=n={0}:v=1:a=1[v][a]", p.nb_inputFiles);
            args.Append("-filter_complex \"" + filter + "\" -map \"[v]\" -map \"[a]\" ");
        }
        args.Append("\"" + output + "\"");

        ProcessStartInfo info = new ProcessStartInfo("ffmpeg", args.ToString());
        info.UseShellExecute = false;
        info.CreateNoWindow = true;
        info.RedirectStandardOutput = true;
        info.RedirectStandardError = true;
        Process ffmpeg = Process.Start(info);
        Task<string> errors = ffmpeg.StandardError.ReadToEndAsync();
        bool stopped = false;
        string line;
        while ((line = ffmpeg.StandardOutput.ReadLine()) != null)
        {
            if (stopProcess)
            {
                if (!ffmpeg.HasExited) ffmpeg.Kill();
                stopped = true;
                break;
            }
            long time;
            if (line.StartsWith("out_time_us=") && long.TryParse(line.Substring(12), out time) && time >= 0 && p.totalDuration > 0)
                p.progressDel((int)Math.Min(100, time * 100 / p.totalDuration));
        }
        ffmpeg.WaitForExit();
        if (list != null) File.Delete(list);

        if (stopped)
        {
            File.Delete(output);
            p.eventDel(JOIN_STOPPED);
        }
        else if (ffmpeg.ExitCode != 0)
        {
            sbyte* message = (sbyte*)Marshal.StringToHGlobalAnsi(errors.Result);
            p.messageDel(message);
            Module1.free(message);
            p.eventDel(JOIN_FAILED);
        }
        else
        {
            p.progressDel(100);
            p.eventDel(JOIN_FINISHED);
        }
    }

}
