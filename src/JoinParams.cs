/*
 * Holds everything one join run needs, in unmanaged and managed form: a native array of input file
 * name strings, an output format record, a native array of audio resampling records, the
 * stream-copy flags, the total duration, three callbacks and the worker thread. The class never
 * allocates these buffers; they arrive through the pointer properties. setParams fills the
 * existing outputFormat record, and Dispose frees every buffer through Module1.free. Because of
 * the fixed loop bound in deallocateBuffers, both pointer arrays need at least 505 slots, with
 * unused slots set to null.
 */
using System;
using System.Security;
using System.Security.Permissions;
using System.Threading;

public unsafe class JoinParams : IDisposable
{
    ProgressDelegate progressDel_;
    MessageDelegate messageDel_;
    EventDelegate eventDel_;

    Thread joinThread_ = null;

    sbyte** inputFiles_ = null;
    int nb_inputFiles_ = 0;

    FormatInfo* outputFormat_ = null;
    AudioResampleInfo** audioResample_ = null;
    bool videoStreamCopy_;
    bool audioStreamCopy_;

    long totalDuration_;

    /// <summary>
    /// Starts with the console writers as the three callbacks.
    /// </summary>
    public JoinParams()
    {
        this.progressDel_ = new ProgressDelegate(this.progressEmpty);
        this.messageDel_ = new MessageDelegate(this.messageEmpty);
        this.eventDel_ = new EventDelegate(this.eventEmpty);
    }

    /// <summary>
    /// Copies the record field by field into the outputFormat buffer that is already set. Three
    /// strings go through strcpy_s at offsets 0 (260 bytes), 260 (32) and 292 (32), followed by ten
    /// ints at offsets 324 to 360. The last int fills bytes 360 to 363, so both records must span
    /// at least 364 bytes.
    /// </summary>
    public void setParams(FormatInfo* format)
    {
        Module1.strcpy_s((sbyte*)this.outputFormat, 260, (sbyte*)format);
        Module1.strcpy_s((sbyte*)this.outputFormat + 260, 32, (sbyte*)format + 260);
        Module1.strcpy_s((sbyte*)this.outputFormat + 292, 32, (sbyte*)format + 292);
        *(int*)((byte*)this.outputFormat + 324) = *(int*)((byte*)format + 324);
        *(int*)((byte*)this.outputFormat + 328) = *(int*)((byte*)format + 328);
        *(int*)((byte*)this.outputFormat + 332) = *(int*)((byte*)format + 332);
        *(int*)((byte*)this.outputFormat + 336) = *(int*)((byte*)format + 336);
        *(int*)((byte*)this.outputFormat + 340) = *(int*)((byte*)format + 340);
        *(int*)((byte*)this.outputFormat + 344) = *(int*)((byte*)format + 344);
        *(int*)((byte*)this.outputFormat + 348) = *(int*)((byte*)format + 348);
        *(int*)((byte*)this.outputFormat + 352) = *(int*)((byte*)format + 352);
        *(int*)((byte*)this.outputFormat + 356) = *(int*)((byte*)format + 356);
        *(int*)((byte*)this.outputFormat + 360) = *(int*)((byte*)format + 360);
    }

    /// <summary>
    /// Frees every non-null entry of both pointer arrays before freeing each array, so no entry is
    /// read from an array that is already freed.
    /// </summary>
    unsafe private void deallocateBuffers()
    {

        for (int i = 0; i < 505; i++)
            if (this.inputFiles != null && this.inputFiles[i] != null) Module1.free(this.inputFiles[i]);

        if (this.inputFiles!=null) Module1.free(this.inputFiles);
        if (this.outputFormat != null) Module1.free(this.outputFormat);

        for (int i = 0; i < 505; i++)
            if (this.audioResample != null && this.audioResample[i] != null) Module1.free(this.audioResample[i]);

        if (this.audioResample!=null) Module1.free(this.audioResample);

    }

    public ProgressDelegate progressDel
    {
      get { return this.progressDel_; }
      set { this.progressDel_ = value; }
    }
    public MessageDelegate messageDel
    {
        get { return this.messageDel_; }
        set { this.messageDel_ = value; }
    }
    public EventDelegate eventDel
    {
        get { return this.eventDel_; }
        set { this.eventDel_ = value; }
    }

    public Thread joinThread
    {
      get { return this.joinThread_; }
      set { this.joinThread_ = value; }
    }

    public sbyte** inputFiles
    {
      get { return this.inputFiles_; }
      set { this.inputFiles_ = value; }
    }

    public int nb_inputFiles
    {
      get { return this.nb_inputFiles_; }
      set { this.nb_inputFiles_ = value; }
    }

    public FormatInfo* outputFormat
    {
      get { return this.outputFormat_; }
      set { this.outputFormat_ = value; }
    }

    public AudioResampleInfo** audioResample
    {
      get { return this.audioResample_; }
      set { this.audioResample_ = value; }
    }

    public bool videoStreamCopy
    {
      get { return this.videoStreamCopy_; }
      set { this.videoStreamCopy_ = value; }
    }

    public bool audioStreamCopy
    {
      get { return this.audioStreamCopy_; }
      set { this.audioStreamCopy_ = value; }
    }

    public long totalDuration
    {
      get { return this.totalDuration_; }
      set { this.totalDuration_ = value; }
    }




    #region "Empty callback delegates"
    /// <summary>
    /// Console writers for the three callback kinds: a progress percentage, a native message string
    /// and an event code.
    /// </summary>
    private  void progressEmpty(int progress)
    {
        System.Console.WriteLine("Progress: " + progress + "%");
    }

    unsafe private void messageEmpty(sbyte* error)
    {
        System.Console.WriteLine(new string(error));
    }

    private void eventEmpty(int eventCode)
    {
        System.Console.WriteLine("EVENT - code: " + eventCode);
    }
    #endregion

    /// <summary>
    /// Native buffers are freed only when disposing is true, and this class has no finalizer.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing) deallocateBuffers();
    }
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }
}
