// Stand-in for the outside packages that src/ imports, written from their callers; not the vendors' code:
// TextMesh Pro (TMPro.TextMeshProUGUI, TMPro.Examples.VertexJitter), the 2D renderer's light
// (UnityEngine.Experimental.Rendering.Universal.Light2D), and the namespaces UnityEngine.Audio and
// UnityEngine.Assertions.Must, which src/ imports without using their types. Nothing is rendered.
namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.MonoBehaviour
    {
        public string text = "";
    }
}

namespace TMPro.Examples
{
    /// <summary>Shakes the text's vertices; CurveScale is how much.</summary>
    public class VertexJitter : UnityEngine.MonoBehaviour
    {
        public float CurveScale = 1;
    }
}

namespace UnityEngine.Experimental.Rendering.Universal
{
    public class Light2D : Behaviour
    {
        public float intensity = 1;
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
    }
}

namespace UnityEngine.Assertions.Must
{
    public static class MustExtensions
    {
    }
}
