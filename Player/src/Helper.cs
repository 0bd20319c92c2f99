/*
 * Static helpers for percent-encoding text, copying between streams and saving a stream into
 * isolated storage. SaveToIsolatedStorage builds on CopyStream, which rewinds the source and
 * copies it with one read. The other two copy methods differ from it: one reads in fixed blocks,
 * and the other also closes both streams afterwards.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
namespace Player
{
    public static class Helper
    {
        public static string URLEncode(string Text)
        {
            StringBuilder builder = new StringBuilder();
            // Only ASCII letters and digits pass through; every other character becomes '%' plus
            // its UTF-16 code in lowercase hex, so a space gives "%20" and '/' gives "%2f".
            foreach (char c in Text.ToCharArray())
            {
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9'))
                {
                    builder.Append(c);
                }
                else
                {
                    builder.Append('%');
                    // The x2 format pads to at least two digits, so a code above 0xFF, such as
                    // 0x101, yields three or more hex digits after the '%'.
                    builder.Append(String.Format("{0:x2}", Convert.ToInt32(c)));
                }
            }
            return builder.ToString();
        }
        public static void CopyStreamByBlocks(Stream Source, Stream Dest)
        {
            // Rewinding requires a seekable source; the destination is neither flushed nor closed
            // here.
            Source.Position = 0;
            int BlockSize = 1024;
            Byte[] Block = new Byte[BlockSize];
            int read;
            while (true)
            {
                read = Source.Read(Block, 0, BlockSize);
                if (read == 0)
                    break;
                Dest.Write(Block, 0, read);
            }
        }
        public static void CopyAndCloseStream(Stream Source, Stream Dest)
        {
            Source.Position = 0;
            // The whole length is requested in one Read call and only the count that call returns
            // is written; Convert.ToInt32 throws for sources longer than int.MaxValue bytes.
            int length = Convert.ToInt32(Source.Length);
            Byte[] bytes = new Byte[length];
            int read = Source.Read(bytes, 0, length);
            Dest.Write(bytes, 0, read);
            Dest.Flush();
            Dest.Close();
            Source.Close();
        }        
        public static void CopyStream(Stream Source, Stream Dest)
        {
            Source.Position = 0;
            int length = Convert.ToInt32(Source.Length);
            Byte[] bytes = new Byte[length];
            int read = Source.Read(bytes, 0, length);
            Dest.Write(bytes, 0, read);
        }
        public static bool SaveToIsolatedStorage(Stream Stream, string Filename, System.IO.IsolatedStorage.IsolatedStorageFile Store)
        {
            // The existing file is deleted before the space check, so it is gone even when the
            // quota increase below is refused.
            if (Store.FileExists(Filename))
            {
                Store.DeleteFile(Filename);
            }

            bool CanWriteFile = false;
            if (Store.AvailableFreeSpace < Stream.Length)
            {
                long FreeNeeded = Stream.Length - Store.AvailableFreeSpace;

                // Rounds the needed quota down to whole MiB and adds one MiB: a quota of 1,048,576
                // plus 500,000 needed gives 1 + 1 = 2 MiB, or 2,097,152 bytes.
                long newQuota = ((((Store.Quota + FreeNeeded) / 1024 / 1024) + 1) * 1024 * 1024);
                CanWriteFile = Store.IncreaseQuotaTo(newQuota);
            }
            else
            {
                CanWriteFile = true;
            }            

            if (CanWriteFile)
            {                
                System.IO.IsolatedStorage.IsolatedStorageFileStream isfile = new System.IO.IsolatedStorage.IsolatedStorageFileStream(Filename, System.IO.FileMode.Create, Store);

                // A failed copy returns false, and finally still closes the file stream.
                try {
                    CopyStream(Stream, isfile);

                    isfile.Flush();
                }
                catch {
                    return false;
                }
                finally {
                    isfile.Close();
                }
                return true;
            }
            return false;
        }
        public static void SaveToFile(System.Windows.FrameworkElement Element)
        {
        }
    }
}
