/*
 * Thread entry point whose body only calls JoinerTranscoder.doJoin.
 */
using System.Windows.Forms;


public class JoinThread
{
    public static void ThreadProc()
    {
        JoinerTranscoder.doJoin();
    }
}
