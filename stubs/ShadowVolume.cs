// Stand-in for the shadow volume toolkit, a renderer: the volume's settings and materials as components,
// and the renderer whose backend picks the passes. Nothing is drawn.
using UnityEngine;

public enum ShadowVolumeBackend { StencilBuffer, StencilBufferNoTwoSided, AlphaChannel, AlphaChannelNoBlendOp }

public class ShadowVolumeRenderer : MonoBehaviour
{
    public static ShadowVolumeRenderer Instance;

    public ShadowVolumeBackend Backend;

    void Awake() { Instance = this; }
}

public class ShadowVolume : MonoBehaviour
{
    public int Layer;
    public Mesh ShadowMesh;
    public bool IsSimple;
    public Material stencilFrontBack, stencilBackFrontAlways, stencilFront, stencilBack, stencilBackAlways, stencilFrontAlways;
    public Material alphaFront, alphaBack, alphaBackAlways, alphaFrontAlways, alphaBackNoBlendOp, alphaFrontAlwaysNoBlendOp;
}
