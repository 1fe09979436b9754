// Stand-in for the Unity engine, written from what the game calls: particles, renderers,
// materials, lights, cameras, textures and sound. Nothing is drawn or heard; the values are kept
// so the game and its host can read them. Not Unity's code; see README.md.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class ParticleSystem : Component {
        public struct Particle {
            public Vector3 position;
        }

        readonly List<Particle> particles = new List<Particle>();

        public float startLifetime = 5;
        public float startSize = 1;
        public Color startColor = Color.white;

        // Nothing is simulated; Emit alone makes particles.
        public void Play(bool withChildren) { }

        // Particles are placed at random in a unit sphere about the system and never move or die.
        public void Emit(int count) {
            for (int i = 0; i < count; i++)
                particles.Add(new Particle { position = Random.InsideUnitSphere() });
        }

        public int particleCount { get { return particles.Count; } }

        public int GetParticles(Particle[] particles) {
            int count = Math.Min(particles.Length, this.particles.Count);
            this.particles.CopyTo(0, particles, 0, count);
            return count;
        }
    }

    public class Renderer : Component {
        public Material material;
        public bool enabled = true;
    }

    public class LineRenderer : Renderer {
        Vector3[] positions = new Vector3[0];
        float start_width, end_width;

        public void SetVertexCount(int count) { positions = new Vector3[count]; }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public void SetWidth(float start, float end) { start_width = start; end_width = end; }
    }

    public class Material : Object {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material() { }

        public Material(Material source) {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color GetColor(string propertyName) { return colors.TryGetValue(propertyName, out Color c) ? c : Color.clear; }
        public void SetColor(string propertyName, Color color) { colors[propertyName] = color; }
    }

    public class Light : Behaviour {
        public float intensity = 1;
    }

    public class Camera : Behaviour {
    }

    public class Texture : Object {
        public int width, height;
    }

    public class Texture2D : Texture {
        Color[] pixels;

        public Texture2D(int width, int height) {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
        public Color GetPixel(int x, int y) { return pixels[y * width + x]; }
        public Color32[] GetPixels32() { return pixels.Select(c => (Color32)c).ToArray(); }
        public void SetPixels32(Color32[] colors) { pixels = colors.Select(c => (Color)c).ToArray(); }
        public void Apply() { }
    }

    // A sound plays for its length in real time (1 s unless the host sets another), or until
    // stopped if it loops.
    public class AudioSource : Behaviour {
        public float volume = 1;
        public float pitch = 1;
        public bool loop;
        public float length = 1;
        bool playing;
        float play_start;

        public void Play() {
            playing = true;
            play_start = Time.realtimeSinceStartup;
        }

        public void Stop() { playing = false; }

        public bool isPlaying { get { return playing && (loop || Time.realtimeSinceStartup - play_start < length); } }
    }

    public static class AudioListener {
        public static float volume = 1;
    }
}
