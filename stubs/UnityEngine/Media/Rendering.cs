// Stand-in for Unity's particles (ParticleSystem, legacy ParticleEmitter/ParticleAnimator), Light, Renderer and Material: plain objects that log what they play.
namespace UnityEngine
{
    public partial class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying { get { return playing && gameObject.activeInHierarchy; } }
        /// <summary>
        /// This flag is only stored. Emission is not simulated, so changing it affects nothing but
        /// its own value, whereas in Unity it turns emission on and off.
        /// </summary>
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
            // This only logs and creates no particles, whereas Unity's Emit spawns that many
            // particles at once.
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
        public Texture mainTexture { get; set; }
    }

    public partial class Renderer : Component
    {
        Material mat;

        public bool enabled { get; set; } = true;

        // Each renderer (a clone too) has its own material, made on first use.
        public Material material
        {
            get { return mat ?? (mat = new Material()); }
            set { mat = value; }
        }

        protected internal override void OnCloned(Object original)
        {
            mat = mat != null ? new Material { name = mat.name, mainTexture = mat.mainTexture } : null;
        }
    }

    public partial class MeshRenderer : Renderer
    {
    }

}
