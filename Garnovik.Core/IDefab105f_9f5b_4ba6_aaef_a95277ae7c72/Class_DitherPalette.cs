/*
 * Renders an input image through a shader effect, binding the output viewport size, the image, a
 * two-component resolution and an integer palette value as effect variables. Eval reads every
 * input first, returns the context unchanged when there is no image, and otherwise passes
 * PrepareAndEvalOnChange a callback that clears the target, binds the variables and renders.
 */
using Garnovik.Core.Effects;
using Garnovik.Core.Rendering;
using SharpDX;
using SharpDX.Direct3D11;
using System.Collections.Generic;

namespace Garnovik.Core.IDefab105f_9f5b_4ba6_aaef_a95277ae7c72
{
    public class Class_DitherPalette : FXImageFunction
    {
        #region Operator internals

        /// <summary>
        /// The integer values index the inputs list in Eval, so their order must match the
        /// operator's input slots.
        /// </summary>
        enum InputId
        {
            Code = 0,
            Image = 1,
            ResolutionX = 2,
            ResolutionY = 3,
            Pallette = 4,
        };

        /// <param name="outputIdx">Indicates which outputs are requested. Usually this is always 0.</param>
        /// <returns>Returns the OperatorPartContext.</returns>
        public override OperatorPartContext Eval( OperatorPartContext context, List<OperatorPart> inputs, int outputIdx )
        {
            string shaderCode = inputs[(int)InputId.Code].Eval(context).Text;
            Texture2D image = inputs[(int)InputId.Image].Eval( context ).Image;
            var resolutionX = inputs[ (int)InputId.ResolutionX ].Eval( context ).Value;
            var resolutionY = inputs[ (int)InputId.ResolutionY ].Eval( context ).Value;
            var resolution = new SharpDX.Vector2( resolutionX, resolutionY );
            // The value is truncated to an int before being set as a shader scalar, so 2.7 becomes
            // 2.
            var pallette = (int)inputs[ (int)InputId.Pallette ].Eval( context ).Value;
            
            // All inputs have already been evaluated by this point, even when the image turns out
            // to be missing.
            if( image == null ) // if there is no input image pass through the empty context and stop
                return context;

            return PrepareAndEvalOnChange( context, () =>
            {
                // needed at the beggining every rendering
                ClearRenderTarget( context, new Color4( 0, 0, 0, 0 ) );

                // The view wraps the input texture only for this render and is disposed once
                // Render returns.
                using( var imageView = new ShaderResourceView( context.D3DDevice, image ) )
                {
                    // pass in shader additional variables
                    _effect.GetVariableByName( "RenderTargetSize" ).AsVector().Set( new Vector2( _usedViewport.Width, _usedViewport.Height ) );

                    _effect.GetVariableByName( "Image" ).AsShaderResource().SetResource( imageView );
                    _effect.GetVariableByName( "Resolution" ).AsVector().Set( resolution );
                    _effect.GetVariableByName( "Pallette" ).AsScalar().Set( pallette );

                    Render( context );
                }
            } );
        }

        #endregion
    }
}
