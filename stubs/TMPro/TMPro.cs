// Stand-in for TextMesh Pro: src/ only writes `using TMPro;` and calls nothing from it, so the
// namespace just has to exist. Written from the callers for Fenlevel, not the maker's code.
namespace TMPro
{
    /// <summary>Placeholder so that the namespace exists; no Fenlevel script uses a TMPro type.</summary>
    public static class TMP_Placeholder { }
}
