/*
 * Plaza stream replication modes and CGate error codes; every code except Ok falls in one of two
 * consecutive runs, starting at 0x20000 (Internal) and 0x30000 (BadCast).
 */
namespace StockSharp.Plaza
{

    public enum PlazaStreamReplicationTypes 
    {
        Local,
        CombinedSnapshot,
        CombinedDynamic,
        RemoteSnapshot,
        /// <summary>
        /// RemoteOnline is set to 8 and RemoveDeleted to 4, after the implicit 0 to 3 of the first
        /// four members.
        /// </summary>
        RemoteOnline = 8,
        RemoveDeleted = 4
    }
}

namespace StockSharp.Plaza.Native.CGate
{
    public enum ErrorCode
    {
        Ok = 0,
        Internal = 131072,
        InvalidArgument = 131073,
        Unsupported = 131074,
        TimeOut = 131075,
        More = 131076,
        IncorrectState = 131077,
        Duplicated = 131078,
        BufferTooSmall = 131079,
        OverFlow = 131080,
        UnderFlow = 131081,
        BadCast = 196608,
        AlreadyDestroyed = 196609
    }
}
