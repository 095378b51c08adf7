/*
 * Thread entry point whose body only calls JoinerTranscoder.doJoin.
 */
using System.Windows.Forms;
using Microsoft.VisualC;


public class JoinThread
{
    public static void ThreadProc()
    {
        JoinerTranscoder.doJoin();
    }
}
