/*
 * Holds an animated image as a pixel size plus a sequence of frames, each a texture with a display
 * duration.
 */
using UnityEngine;

namespace tweety.CrossPromo
{
    public class CrossPromoGif
    {
        public struct Frame
        {
            public Texture2D Texture;
            public float Duration;
        }
        
        public int Width;
        public int Height;
        
        public Frame[] Frames;
    }
}
