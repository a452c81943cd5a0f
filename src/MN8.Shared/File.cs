/*
 * Polls until a file exists and holds at least minSizeKb kilobytes, sleeping between attempts.
 */
using System.IO;
using System.Threading;

namespace MN8.Shared.Helper
{
    class File
    {
        /// <summary>
        /// Check if a file exists with retries and backoff (sync)
        /// </summary>
        public static bool Exists(string path, int retries = 3, int backoff_in_seconds = 1, int minSizeKb = 0) {
            for(var i = 0; i <= retries; i++) {
                if(System.IO.File.Exists(path) && new FileInfo(path).Length >= minSizeKb * 1024) {
                    return true;
                } else {
                    // Sleeps backoff·2^i seconds after each failed check, the last one included:
                    // backoff 1 and retries 3 wait 1+2+4+8 = 15 s before returning false.
                    int delay = (int) (backoff_in_seconds * System.Math.Pow(2, i) * 1000);
                    Thread.Sleep(delay);
                }
            }
            return false;
        }
    }
}
