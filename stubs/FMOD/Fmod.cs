// Stand-in for the FMOD core API's plain types (FMOD namespace): result codes, 3D attributes, native strings.
using System;
using System.Runtime.InteropServices;

namespace FMOD
{
    public enum RESULT { OK, ERR_INVALID_HANDLE = 30, ERR_EVENT_NOTFOUND = 74 }

    public struct VECTOR { public float x, y, z; }

    public struct ATTRIBUTES_3D { public VECTOR position, forward, up; }

    /// <summary>A pointer to a native UTF-8 string, as FMOD hands names to callbacks.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public struct StringWrapper
    {
        IntPtr utf8;
        public static implicit operator string(StringWrapper w) =>
            w.utf8 == IntPtr.Zero ? "" : Marshal.PtrToStringUTF8(w.utf8);
    }
}
