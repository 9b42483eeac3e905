/*
 * Reads an operator's text, font size, line height, color and offset inputs in a fixed order,
 * derives half-viewport sizes from the context's viewport, then evaluates input 0 and returns the
 * context it was given. DisposeFontCache runs from Dispose and whenever input 2 reports a change.
 */
using System;
using SharpDX;
using SharpDX.Direct3D11;

namespace Garnovik.Core.ID4e1811b4_b017_4508_a7b6_800c8e06282b
{
	public class Class_DrawText : Garnovik.Core.OperatorPart.Function
	{
		public override void Dispose()
		{
			DisposeFontCache();
		}

		private void DisposeFontCache()
		{
		}

		public override Garnovik.Core.OperatorPartContext Eval( Garnovik.Core.OperatorPartContext context, System.Collections.Generic.List< Garnovik.Core.OperatorPart > inputs, int outputIdx )
		{
			// caluclate inputs
			var input_FontPath	= inputs[ 1 ].Eval( context ).Text;

			// Input 2's Changed flag is checked before it is evaluated, so the cache call happens
			// ahead of reading the new text.
			if( inputs[ 2 ].Func.Changed )
				DisposeFontCache();
			var input_Text	= inputs[ 2 ].Eval( context ).Text;

			var input_CenterY	= inputs[ 3 ].Eval( context ).Value;

			var input_FontSize	= inputs[ 4 ].Eval( context ).Value;

			var input_LineHeight	= inputs[ 5 ].Eval( context ).Value;

			var input_R	= inputs[ 6 ].Eval( context ).Value;

			var input_G	= inputs[ 7 ].Eval( context ).Value;

			var input_B	= inputs[ 8 ].Eval( context ).Value;

			var input_A	= inputs[ 9 ].Eval( context ).Value;

			// Builds the color from inputs 6 to 9 as evaluated; R=1, G=0.5, B=0, A=1 gives
			// Color4(1, 0.5, 0, 1).
			Color4 input_Color	= new Color4( input_R, input_G, input_B, input_A );
			var input_OffsetX	= inputs[ 10 ].Eval( context ).Value;

			var input_OffsetY	= inputs[ 11 ].Eval( context ).Value;

			var viewPort	= context.Viewport;

			// Half extents of the viewport; a 1920-by-1080 viewport gives w=960 and h=540.
			var w = viewPort.Width/2;
			var h = viewPort.Height/2;
			bool _input_CenterYChanged = inputs[ 3 ].Func.Changed;
			// Scales the half height by input 3 and truncates toward zero; h=540 and CenterY=0.25
			// give 135.
			var ySize = (int)(h * input_CenterY);
			bool _input_FontPathChanged = inputs[ 1 ].Func.Changed;
			// Input 0 is evaluated after all other inputs, and the incoming context is returned as
			// is.
			inputs[ 0 ].Eval( context );

			return context;
		}
	}
}
