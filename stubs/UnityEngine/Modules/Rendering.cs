// Stand-in for Unity's renderers, camera, canvas, particles and 2D physics components: they keep their state; nothing is drawn or simulated.
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private Material m_Material;
        [System.NonSerialized] private bool _instanced;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        /// <summary>As Unity's: the first read makes this renderer its own copy of the shared (or default) material.</summary>
        public Material material
        {
            get
            {
                if (!_instanced || m_Material == null)
                {
                    m_Material = m_Material != null ? new Material(m_Material) { name = m_Material.name + " (Instance)" } : new Material { name = "Default (Instance)" };
                    _instanced = true;
                }
                return m_Material;
            }
            set { m_Material = value; _instanced = true; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private bool m_FlipX;
        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public bool flipX { get => m_FlipX; set => m_FlipX = value; }
    }

    /// <summary>An orthographic camera looking down -z at its position; viewport (0..1) maps onto Screen's pixels.</summary>
    public class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f;
        /// <summary>The first enabled camera tagged "MainCamera", as Unity's.</summary>
        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera"));

        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / pixelWidth, p.y / pixelHeight, p.z);
        public Vector3 WorldToViewportPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3((w.x - c.x) / (2f * m_OrthographicSize * aspect) + 0.5f, (w.y - c.y) / (2f * m_OrthographicSize) + 0.5f, w.z - c.z);
        }
    }

    public class Canvas : Behaviour
    {
        [SerializeField] private float m_ScaleFactor = 1f;
        public float scaleFactor { get => m_ScaleFactor; set => m_ScaleFactor = value; }
        /// <summary>Layout is not computed by the stand-in, so there is nothing to bring up to date.</summary>
        public static void ForceUpdateCanvases() { }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] private float m_Alpha = 1f;
        [SerializeField] private bool m_Interactable = true;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
    }

    public class ParticleSystem : Component
    {
        public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
        [System.NonSerialized] private bool _playing;
        public void Play(bool withChildren = true) { _playing = true; Children(withChildren, p => p.Play(false)); }
        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        { _playing = false; Children(withChildren, p => p.Stop(false, stopBehavior)); }
        private void Children(bool with, System.Action<ParticleSystem> act)
        {
            if (!with) return;
            foreach (var p in GetComponentsInChildren<ParticleSystem>(true)) if (p != this) act(p);
        }
    }

    // Only required by src ([RequireComponent]); no physics runs.
    public class Rigidbody2D : Component { }
    public class Collider2D : Behaviour { }
    public class BoxCollider2D : Collider2D { }
}
