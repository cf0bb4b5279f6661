/*
 * Stand-in for the Unity engine (UnityEngine): sound, sprites, materials, textures, particles and
 * animators. Nothing is played or drawn; the state that the game sets is kept. Texture2D.LoadImage
 * decodes through StbImageSharp.
 */
using System;
using System.Collections.Generic;
using StbImageSharp;

namespace UnityEngine
{
    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;

        public void Play() { }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        private readonly Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();

        public void SetVector(string name, Vector4 value) { vectors[name] = value; }
    }

    public class Renderer : Component
    {
        private Material ownMaterial;

        public Material material { get { return ownMaterial ?? (ownMaterial = new Material()); } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Texture2D : Object
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Decodes PNG or JPG bytes and takes their size; false when they aren't an image.</summary>
        public bool LoadImage(byte[] data)
        {
            try
            {
                ImageResult image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
                width = image.Width;
                height = image.Height;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName, int layer, float normalizedTime) { }
    }
}
