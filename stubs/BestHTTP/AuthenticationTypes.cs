// Stand-in for BestHTTP's AuthenticationTypes enum, the one BestHTTP type that src/BestHTTP
// (Authentication/Credentials.cs) uses but src/ does not carry. Written from the callers for
// Fenlevel, not the maker's code.
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes { Unknown }
}
