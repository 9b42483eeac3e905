/*
 * Wires each operator through Player.Create, evaluates it with Player.EvalFrame and checks the
 * context's Text or the record an image keeps of its clear and draw. The WebSocket test runs the
 * echo server on a free loopback port and polls frames until text comes back.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Garnovik.Core;
using SharpDX.Direct3D11;
using Xunit;

// Each operator wired and evaluated as the Player does it.
public class OperatorTests
{
    /// <summary>
    /// A drawn target's record begins with its size, which is the Player's 640x360 viewport, then
    /// the clear to a colour whose channels are all 0.
    /// </summary>
    private const string Drawn = "640x360 clear Alpha:0 Red:0 Green:0 Blue:0, draw ";
    /// <summary>
    /// The server echoes what it receives, so this is the message the operator itself sent after
    /// connecting.
    /// </summary>
    private const string StartMessage = "{\"Timestamp\":\"5711\",\"Game\":\"53\",\"Action\":\"start\"}";
    private static readonly string[] DrawTextInputs = { "image:64x32", "font.ttf", "hello", "0.5", "24", "1.2", "1", "1", "1", "1", "0", "0" };

    [Fact]
    public void StartPrintsEachFramesResult()
    {
        var output = new StringWriter();
        Console.SetOut( output );
        // With --frames 2 the program runs two frames of the operator named at args[2].
        Assembly.Load( "Player" ).EntryPoint.Invoke( null, new object[] { new[] { "--frames", "2", "CurrentUserName" } } );
        // CurrentUserName sets only Text, so Value prints 0 and the null Image prints empty.
        string frame = " Text=" + Environment.UserName + " Value=0 Image=\n";
        Assert.Equal( "frame 0:" + frame + "frame 1:" + frame, output.ToString() );
    }

    [Fact]
    public void CurrentUserNameGivesTheUsersName()
    {
        Assert.Equal( Environment.UserName, Player.EvalFrame( Player.Create( "CurrentUserName" ) ).Text );
    }

    [Fact]
    public void DrawTextHandsOnItsFirstInput()
    {
        var part = Player.Create( "DrawText", DrawTextInputs );
        Assert.Same( ( (ValueFunction)part.Inputs[ 0 ].Func ).Value, Player.EvalFrame( part ).Image );
    }

    [Fact]
    public void DitherPaletteDrawsItsImage()
    {
        var image = Player.EvalFrame( Player.Create( "DitherPalette", "dither.fx", "image:64x32", "4", "8", "2" ) ).Image;
        // RenderTargetSize is the viewport's size, and the 64x32 input shows up only as the Image
        // variable.
        Assert.Equal( Drawn + "dither.fx: RenderTargetSize=X:640 Y:360 Image=64x32 Resolution=X:4 Y:8 Pallette=2", image.ToString() );
        // "none" parses as Text rather than an image, and the result then has no Image.
        Assert.Null( Player.EvalFrame( Player.Create( "DitherPalette", "dither.fx", "none", "4", "8", "2" ) ).Image );
    }

    [Fact]
    public void OutlineDrawsItsImage()
    {
        var image = Player.EvalFrame( Player.Create( "outline", "outline.fx", "image:64x32", "1", "0.5", "0", "1", "3", "1" ) ).Image;
        Assert.Equal( Drawn + "outline.fx: RenderTargetSize=X:640 Y:360 Image=64x32 Color=X:1 Y:0.5 Z:0 W:1 Width=3 OutlineOnly=1", image.ToString() );
        Assert.Null( Player.EvalFrame( Player.Create( "outline", "outline.fx", "none", "1", "0.5", "0", "1", "3", "1" ) ).Image );
    }

    [Fact]
    public void NewValueFurtherUpIsDrawnNextFrame()
    {
        var part = Player.Create( "outline", "outline.fx", "image:1x1", "1", "0.5", "0", "1", "3", "1" );
        var scene = Player.Create( "DrawText", DrawTextInputs );
        // This puts a ValueFunction two levels up from outline; MarkChanged carries its new value
        // through DrawText to outline, which then redraws.
        part.Inputs[ 1 ] = scene;
        Player.EvalFrame( part );
        ( (ValueFunction)scene.Inputs[ 0 ].Func ).Value = new Texture2D( 32, 16 );
        Assert.Contains( " Image=32x16 ", Player.EvalFrame( part ).Image.ToString() );
    }

    [Fact]
    public void WebSocketHandsOnWhatTheServerSentBack()
    {
        var listener = new TcpListener( IPAddress.Loopback, 0 );
        listener.Start();
        // Port 0 lets the system pick a free port, and the listener is stopped so the server can
        // bind that port.
        int port = ( (IPEndPoint)listener.LocalEndpoint ).Port;
        var server = "127.0.0.1:" + port;
        listener.Stop();
        Task.Run( () => Assembly.Load( "GameServer" ).EntryPoint.Invoke( null, new object[] { new[] { "http://" + server + "/" } } ) );
        SpinWait.SpinUntil( () => IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any( endPoint => endPoint.Port == port ), 5000 );

        var part = Player.Create( "WebSocket", "ws://" + server + "/first" );
        Assert.Equal( StartMessage, NextText( part ) );
        // A frame with no new message gives empty Text.
        Assert.Equal( "", Player.EvalFrame( part ).Text );
        ( (ValueFunction)part.Inputs[ 0 ].Func ).Value = "ws://" + server + "/second";
        Assert.Equal( StartMessage, NextText( part ) );
    }

    // The first Text that arrives within five seconds of frames.
    private static string NextText( OperatorPart part )
    {
        string text = "";
        // Stops at the first non-empty Text or after 50 frames, sleeping 100 ms after each, and
        // returns empty if nothing came.
        for( int frame = 0; frame < 50 && text == ""; frame++, Thread.Sleep( 100 ) )
            text = Player.EvalFrame( part ).Text;
        return text;
    }
}
