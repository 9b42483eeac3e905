/*
 * Keeps a render target of the viewport's size and an effect built from input 0's text, and
 * replaces each only when the viewport or that text differs from the last call. A subclass passes
 * its drawing, built on ClearRenderTarget and Render, to PrepareAndEvalOnChange. That method runs
 * the drawing only when an input changed or the target is new, then returns the target as
 * context.Image.
 */
using System;
using SharpDX;
using SharpDX.Direct3D11;

namespace Garnovik.Core
{
    /// <summary>Base of the operators that draw through the effect of their Code input (input 0) into an image of the viewport's size.</summary>
    public abstract class FXImageFunction : OperatorPart.Function
    {
        protected Effect _effect;
        protected ViewportF _usedViewport;
        private Texture2D _renderTarget;

        protected OperatorPartContext PrepareAndEvalOnChange( OperatorPartContext context, Action evalAction )
        {
            bool targetIsNew = _renderTarget == null || context.Viewport != _usedViewport;
            // A new target is blank, so it has to be drawn even when no input changed.
            if( targetIsNew )
            {
                _usedViewport = context.Viewport;
                _renderTarget = new Texture2D( (int)_usedViewport.Width, (int)_usedViewport.Height );
            }

            string code = Part.Inputs[ 0 ].Eval( context ).Text;
            if( _effect == null || _effect.Code != code )
                _effect = new Effect( context.D3DDevice, code );

            if( Changed || targetIsNew )
                evalAction();

            context.Image = _renderTarget;
            return context;
        }

        protected void ClearRenderTarget( OperatorPartContext context, Color4 color )
        {
            _renderTarget.Clear( color );
        }

        protected void Render( OperatorPartContext context )
        {
            _renderTarget.Draw( _effect );
        }
    }
}
