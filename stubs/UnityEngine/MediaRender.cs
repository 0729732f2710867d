// Stand-in for UnityEngine's Material, Renderer (MeshRenderer, SkinnedMeshRenderer, LineRenderer) and the
// particle components ParticleEmitter and ParticleSystem: nothing is drawn; they keep the state scripts
// set and read, and particles live out their energy in the frame loop.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        public Color color = Color.white;
        Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string propertyName, float value) { floats[propertyName] = value; }
        public float GetFloat(string propertyName) { float v; return floats.TryGetValue(propertyName, out v) ? v : 0f; }

        internal Material Copy()
        {
            var m = (Material)MemberwiseClone();
            m.floats = new Dictionary<string, float>(floats);
            return m;
        }
        internal override Object CloneAsset() { return Copy(); }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material mat;

        /// <summary>This renderer's own material (made blank on first use); an Instantiated copy gets its own copy.</summary>
        public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }

        protected internal override void OnEngineClone() { if (mat != null) mat = mat.Copy(); }
    }

    public class MeshRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[2];
        internal Color startColor = Color.white, endColor = Color.white;
        internal float startWidth = 1f, endWidth = 1f;

        public void SetVertexCount(int count) { System.Array.Resize(ref positions, count); }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
        public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
        /// <summary>Host/test reader (Unity 4 has no getter).</summary>
        internal Vector3 GetPosition(int index) { return positions[index]; }

        protected internal override void OnEngineClone() { base.OnEngineClone(); positions = (Vector3[])positions.Clone(); }
    }

    /// <summary>Legacy particle emitter: particles are kept as their remaining energy (seconds) only.</summary>
    public class ParticleEmitter : Component
    {
        /// <summary>Continuous emission switch; kept as set, no particles come from it.</summary>
        public bool emit = true;
        public float minSize = 0.1f, maxEnergy = 1f;
        List<float> energies = new List<float>();

        public int particleCount { get { return energies.Count; } }

        public void Emit(int count) { for (int i = 0; i < count; i++) energies.Add(maxEnergy); }
        public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { energies.Add(energy); }
        public void ClearParticles() { energies.Clear(); }

        protected internal override void EngineTick(float dt)
        {
            for (int i = energies.Count - 1; i >= 0; i--)
                if ((energies[i] -= dt) <= 0f) energies.RemoveAt(i);
        }

        protected internal override void OnEngineClone() { energies = new List<float>(energies); }
    }

    public class ParticleSystem : Component
    {
        /// <summary>Seconds one Play lasts; set by the host.</summary>
        public float duration = 1f;
        float elapsed;

        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; elapsed = 0f; }

        protected internal override void EngineTick(float dt)
        {
            if (isPlaying && (elapsed += dt) >= duration) isPlaying = false;
        }
    }
}
