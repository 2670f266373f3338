// Stand-in for the SDK's LyUtils: only the delegate type that the native bindings name.
namespace welvabex
{
    public static class LyUtils
    {
        public delegate string CreateStringDelegate(string value);
    }
}
