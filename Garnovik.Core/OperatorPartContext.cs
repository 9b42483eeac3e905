using SharpDX;
using SharpDX.Direct3D11;

namespace Garnovik.Core
{
    /// <summary>What the functions of one frame share: each writes its result here and returns it.</summary>
    public class OperatorPartContext
    {
        /// <summary>
        /// A field a function doesn't set keeps what an earlier input wrote.
        /// </summary>
        public string Text { get; set; }
        public float Value { get; set; }
        public Texture2D Image { get; set; }
        public ViewportF Viewport { get; set; }
        public Device D3DDevice { get; set; }
    }
}
