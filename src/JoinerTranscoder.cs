/*
 * Shares one process-wide JoinParams instance and a static stopProcess flag. The constructor is
 * private, so callers work through these static members.
 */
using System;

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

}
