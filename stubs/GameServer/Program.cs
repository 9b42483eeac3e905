// Stand-in for the game server that Class_WebSocket talks to, which can't be had here: it sends each message
// it receives back to its sender. Loopback only: dotnet run --project stubs/GameServer -- http://127.0.0.1:8181/
using System;
using System.Net;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

var listener = new HttpListener();
listener.Prefixes.Add( args[ 0 ] );
listener.Start();
while( true )
{
    var request = await listener.GetContextAsync();
    _ = SendBack( ( await request.AcceptWebSocketAsync( null ) ).WebSocket );
}

static async Task SendBack( WebSocket socket )
{
    var buffer = new byte[ 4096 ];
    while( true )
    {
        var received = await socket.ReceiveAsync( buffer, CancellationToken.None );
        if( received.MessageType == WebSocketMessageType.Close )
            return;
        await socket.SendAsync( buffer.AsMemory( 0, received.Count ), received.MessageType, received.EndOfMessage, CancellationToken.None );
    }
}
