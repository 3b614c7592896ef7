// Stand-in for the maker's registration service, which is not here and is not rebuilt.
// It always refuses: no product is registered.
namespace FunctionCore
{
    internal static class Registration
    {
        public static bool IsRegistered(string ProductName) => false;
    }
}
