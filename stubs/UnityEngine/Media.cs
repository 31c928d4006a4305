// Stand-in for what Unity renders and plays: sound, particles, renderers, materials, textures, the
// camera and gizmos. They keep the values they are given; a sound played is printed.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;

        /// <summary>
        /// pitch is kept but changes nothing here, unlike Unity, where it changes the playback
        /// speed and pitch.
        /// </summary>
        public void Play() => Engine.Print($"sound {clip?.name} from {gameObject.Label}");

        public void PlayOneShot(AudioClip oneShot) => Engine.Print($"sound {oneShot?.name} from {gameObject.Label}");

        /// <summary>
        /// An empty body in this stub, unlike Unity's Stop, which halts the clip that is playing.
        /// </summary>
        public void Stop()
        {
        }
    }

    public class ParticleSystem : Component
    {
        public Color startColor;
        public bool isEmitting { get; private set; }

        public void Play() => isEmitting = true;

        public void Stop() => isEmitting = false;
    }

    public class Texture : Object
    {
        public Texture(string name)
        {
            this.name = name;
        }
    }

    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        public Texture mainTexture;
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Material(Material source)
        {
            mainTexture = source?.mainTexture;
            offsets = new Dictionary<string, Vector2>(source?.offsets ?? offsets);
        }

        public void SetTextureOffset(string name, Vector2 value) => offsets[name] = value;

        public Vector2 GetTextureOffset(string name) => offsets.GetValueOrDefault(name);
    }

    public class MaterialPropertyBlock
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public void SetTexture(string name, Texture value) => textures[name] = value;

        public Texture GetTexture(string name) => textures.GetValueOrDefault(name);

        internal void CopyTo(MaterialPropertyBlock other)
        {
            foreach (KeyValuePair<string, Texture> pair in textures)
            {
                other.textures[pair.Key] = pair.Value;
            }
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
        [NonSerialized] bool ownMaterial;
        [NonSerialized] MaterialPropertyBlock properties = new MaterialPropertyBlock();

        /// <summary>This renderer's own copy of its material, made on first use, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    sharedMaterial = new Material(sharedMaterial);
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
        }

        public void SetPropertyBlock(MaterialPropertyBlock block)
        {
            properties = new MaterialPropertyBlock();
            block.CopyTo(properties);
        }

        public void GetPropertyBlock(MaterialPropertyBlock block) => properties.CopyTo(block);
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public bool flipX;
    }

    public class Camera : Behaviour
    {
        public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();
    }

    public static class Gizmos
    {
        public static Color color { get; set; }

        /// <summary>
        /// Draws nothing in this stub; Unity draws a wire sphere in the Scene view.
        /// </summary>
        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
