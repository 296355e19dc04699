// Stand-in for UnityEngine.Rendering, which src/ only imports: one small real type so the namespace exists.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off = 0, On = 1, TwoSided = 2, ShadowsOnly = 3 }
}
