// Stand-in for the MediaInfo wrapper: the members Indexer calls, over libmediainfo's C API (UTF-8 strings).
using System;
using System.Runtime.InteropServices;

namespace MediaInfoLib
{
    public enum StreamKind { General, Video, Audio, Text, Other, Image, Menu }

    public class MediaInfo
    {
        const string Lib = "libmediainfo.so.0";
        [DllImport(Lib)] static extern IntPtr MediaInfoA_New();
        [DllImport(Lib)] static extern void MediaInfoA_Delete(IntPtr handle);
        [DllImport(Lib)] static extern IntPtr MediaInfoA_Option(IntPtr handle, string option, string value);
        [DllImport(Lib)] static extern UIntPtr MediaInfoA_Open(IntPtr handle, string path);
        [DllImport(Lib)] static extern IntPtr MediaInfoA_Get(IntPtr handle, StreamKind kind, UIntPtr number, string parameter, int infoKind, int searchKind);
        [DllImport(Lib)] static extern void MediaInfoA_Close(IntPtr handle);

        // libmediainfo decodes paths in the C locale, so that is set to UTF-8.
        static MediaInfo()
        {
            MediaInfoA_Option(IntPtr.Zero, "setlocale_LC_CTYPE", "C.UTF-8");
        }

        IntPtr _handle = MediaInfoA_New();

        ~MediaInfo()
        {
            MediaInfoA_Delete(_handle);
        }

        public void Open(string path)
        {
            MediaInfoA_Open(_handle, path);
        }

        // The value as text (1), found by its name (0); "" where there is none.
        public string Get(StreamKind kind, int streamNumber, string parameter)
        {
            return Marshal.PtrToStringUTF8(MediaInfoA_Get(_handle, kind, (UIntPtr)streamNumber, parameter, 1, 0));
        }

        public void Close()
        {
            MediaInfoA_Close(_handle);
        }
    }
}
