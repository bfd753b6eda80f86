// Stand-in for DOTween: src/ only writes `using DG.Tweening;` and calls nothing from it,
// so the namespace just has to exist. Written from the callers for Fenlevel, not the maker's code.
namespace DG.Tweening
{
    /// <summary>Placeholder so that the namespace exists; no Fenlevel script uses a DOTween type.</summary>
    public static class DOTween { }
}
