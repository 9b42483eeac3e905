// The start: dotnet run --project Player -- [--frames N] <Operator> [input ...]
// Evaluates the operator on the inputs of the command line once a frame and prints each frame's result.
using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using Garnovik.Core;
using SharpDX;
using SharpDX.Direct3D11;

// --frames N must come first; everything after the operator name is an input.
int first = args[ 0 ] == "--frames" ? 2 : 0;
int frames = first == 2 ? int.Parse( args[ 1 ] ) : 1;
var part = Player.Create( args[ first ], args[ ( first + 1 ).. ] );
for( int frame = 0; frame < frames; frame++ )
{
    var context = Player.EvalFrame( part );
    Console.WriteLine( $"frame {frame}: Text={context.Text} Value={context.Value} Image={context.Image}" );
    Thread.Sleep( 100 );
}
part.Func.Dispose();

public static class Player
{
    private static readonly Device _device = new Device();

    /// <summary>The operator Class_{name}, each input a value-input part: a number is a Value, image:WxH a blank image, else Text.</summary>
    public static OperatorPart Create( string name, params string[] inputs )
    {
        // Single throws unless exactly one type has this name; it is case-sensitive, e.g.
        // Class_outline.
        var type = typeof( OperatorPart ).Assembly.GetTypes().Single( t => t.Name == "Class_" + name );
        return new OperatorPart( (OperatorPart.Function)Activator.CreateInstance( type ),
                                 inputs.Select( input => new OperatorPart( new ValueFunction { Value = Parse( input ) } ) ).ToArray() );
    }

    public static OperatorPartContext EvalFrame( OperatorPart part )
    {
        // A fresh context each frame, so nothing from the last frame's result carries over.
        return part.Eval( new OperatorPartContext { D3DDevice = _device, Viewport = new ViewportF( 0, 0, 640, 360 ) } );
    }

    private static object Parse( string input )
    {
        // Invariant culture, so "0.5" is a number on any locale.
        if( float.TryParse( input, NumberStyles.Float, CultureInfo.InvariantCulture, out float number ) )
            return number;
        if( !input.StartsWith( "image:" ) )
            return input;
        var size = input.Substring( 6 ).Split( 'x' );
        return new Texture2D( int.Parse( size[ 0 ] ), int.Parse( size[ 1 ] ) );
    }
}
