// Stand-in for Unity's particles (ParticleSystem, legacy ParticleEmitter/ParticleAnimator), Light, Renderer and Material: plain objects that log what they play.
namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying { get { return playing && gameObject.activeInHierarchy; } }
        public bool enableEmission { get; set; } = true;

        public void Play()
        {
            Play(true);
        }

        public void Play(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                if (!ps.playing)
                {
                    Debug.Log("particles " + ps.name + " play");
                }
                ps.playing = true;
            }
        }

        public void Stop()
        {
            Stop(true);
        }

        public void Stop(bool withChildren)
        {
            foreach (ParticleSystem ps in Family(withChildren))
            {
                if (ps.playing)
                {
                    Debug.Log("particles " + ps.name + " stop");
                }
                ps.playing = false;
            }
        }

        ParticleSystem[] Family(bool withChildren)
        {
            return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new ParticleSystem[] { this };
        }
    }

    public partial class ParticleEmitter : Component
    {
        public bool enabled { get; set; } = true;
        public bool emit { get; set; } = true;

        public void Emit()
        {
            Emit(1);
        }

        public void Emit(int count)
        {
            Debug.Log("particles " + name + " emit " + count);
        }
    }

    public partial class ParticleAnimator : Component
    {
        Color[] colors = new Color[] { Color.white, Color.white, Color.white, Color.white, Color.white };

        public Color[] colorAnimation
        {
            get { return (Color[])colors.Clone(); }
            set { colors = value != null ? (Color[])value.Clone() : new Color[0]; }
        }
    }

    public enum LightShadows
    {
        None = 0,
        Hard = 1,
        Soft = 2
    }

    public partial class Light : Behaviour
    {
        public LightShadows shadows { get; set; }
    }

    public partial class Material : Object
    {
        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
        }

        public Texture mainTexture { get; set; }
    }

    public partial class Renderer : Component
    {
        Material shared;
        bool instanced;

        public bool enabled { get; set; } = true;
        public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }

        public Material sharedMaterial
        {
            get { return shared; }
            set
            {
                shared = value;
                instanced = false;
            }
        }

        // As in Unity, the first use of `material` gives this renderer its own copy.
        public Material material
        {
            get
            {
                if (!instanced)
                {
                    shared = shared != null ? new Material(shared) { name = shared.name + " (Instance)" } : new Material();
                    instanced = true;
                }
                return shared;
            }
            set
            {
                shared = value;
                instanced = true;
            }
        }

        public Material[] materials
        {
            get { return new Material[] { material }; }
            set { material = value != null && value.Length > 0 ? value[0] : null; }
        }

        public Material[] sharedMaterials
        {
            get { return shared != null ? new Material[] { shared } : new Material[0]; }
            set { sharedMaterial = value != null && value.Length > 0 ? value[0] : null; }
        }

        protected internal override void OnCloned(Object original)
        {
            instanced = false;
        }
    }

    public partial class MeshRenderer : Renderer
    {
    }

    public partial class SkinnedMeshRenderer : Renderer
    {
    }
}
