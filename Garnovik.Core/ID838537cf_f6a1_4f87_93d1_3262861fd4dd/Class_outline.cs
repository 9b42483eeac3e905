/*
 * Draws an outline effect over an input texture on the GPU. Each input is read in InputId order,
 * and the context is returned unchanged when there is no image. Otherwise a delegate given to
 * PrepareAndEvalOnChange does the drawing: it clears the target, binds the image, sets the colour,
 * width, outline-only flag and target size on the effect, and renders.
 */
using System.Collections.Generic;
using Garnovik.Core;
using Garnovik.Core.Rendering;
using Garnovik.Core.PlugIns;
using SharpDX;
using SharpDX.Direct3D11;

namespace Garnovik.Core.ID838537cf_f6a1_4f87_93d1_3262861fd4dd
{
    public class Class_outline : FXImageFunction
    {
        /// <summary>
        /// The enum values are used as indices into the inputs list, so their order must match the
        /// operator's input order, with Code at 0 and Image at 1.
        /// </summary>
        enum InputId
        {
            Code,
            Image,
            ColorR,
            ColorG,
            ColorB,
            ColorA,
            Width,
            OutlineOnly,
        }

        public override OperatorPartContext Eval( OperatorPartContext context, List<OperatorPart> inputs, int outputIdx )
        {
            var code = inputs[(int)InputId.Code].Eval(context).Text;
            Texture2D Image = inputs[(int)InputId.Image].Eval(context).Image;
            float ColorR = inputs[(int)InputId.ColorR].Eval(context).Value;
            float ColorG = inputs[(int)InputId.ColorG].Eval(context).Value;
            float ColorB = inputs[(int)InputId.ColorB].Eval(context).Value;
            float ColorA = inputs[(int)InputId.ColorA].Eval(context).Value;
            float Width = inputs[(int)InputId.Width].Eval(context).Value;
            float OutlineOnly = inputs[(int)InputId.OutlineOnly].Eval(context).Value;
            if( Image == null ) // no input image: pass through the empty context
                return context;
            
            // The delegate captures the values read above, so the drawing uses this evaluation's
            // inputs.
            return PrepareAndEvalOnChange( context, delegate
            {
                // Clears to fully transparent black (0,0,0,0) before drawing.
                ClearRenderTarget(context, new Color4(0, 0, 0, 0));
                // The view is disposed when the block ends, so Render must run inside it while the
                // effect still refers to the view.
                using( var ImageView = new ShaderResourceView( context.D3DDevice, Image ) )
                {
                    // The shader gets the viewport size in pixels; a 1920×1080 viewport passes
                    // (1920, 1080).
                    _effect.GetVariableByName("RenderTargetSize").AsVector().Set(new Vector2(_usedViewport.Width, _usedViewport.Height));
                    _effect.GetVariableByName("Image").AsShaderResource().SetResource(ImageView);
                    _effect.GetVariableByName("Color").AsVector().Set(new Vector4(ColorR, ColorG, ColorB, ColorA));
                    _effect.GetVariableByName("Width").AsScalar().Set(Width);
                    // The flag is passed as a float scalar, not as a boolean.
                    _effect.GetVariableByName("OutlineOnly").AsScalar().Set(OutlineOnly);
                    Render(context);
                }
            } );
        }
    }
}
