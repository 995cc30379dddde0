/*
 * Runs SqueezeRepository against the stub server on a free loopback port, checking each request
 * path end to end. Wait subscribes a handler that completes a TaskCompletionSource, makes the
 * call, and blocks up to ten seconds for the event, which arrives on a pool thread. Each test sets
 * the static SqueezeConfig first because the error test points it at a port with nothing
 * listening.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Squeezebox;
using Xunit;

public class SqueezeRepositoryTests
{
    static readonly int Port = FreePort();
    /// <summary>
    /// Started during static initialisation, which runs when a test first reads Port, so the stub
    /// is listening before any request.
    /// </summary>
    static readonly HttpListener Server = StubServer.Start(Port);
    readonly SqueezeRepository repository = new SqueezeRepository();

    /// <summary>
    /// Port 0 makes the system pick an unused port; stopping the socket frees it for the stub, or
    /// leaves it with no listener in the error test.
    /// </summary>
    static int FreePort()
    {
        var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        int port = ((IPEndPoint)socket.LocalEndpoint).Port;
        socket.Stop();
        return port;
    }

    static T Wait<T>(Action<EventHandler<T>> subscribe, Action call)
    {
        var raised = new TaskCompletionSource<T>();
        subscribe((sender, e) => raised.TrySetResult(e));
        call();
        Assert.True(raised.Task.Wait(10000));
        return raised.Task.Result;
    }

    [Fact]
    public void ConnectLoadsAsManyAlbumsAndArtistsAsTheServerCounts()
    {
        SqueezeConfig.SetConfig("localhost", Port);
        var status = Wait<GetServerStatusCompletedEventArgs>(h => repository.GetServerStatusCompleted += h, repository.GetServerStatusAsync).ServerStatus;
        var albums = Wait<GetAlbumsCompletedEventArgs>(h => repository.GetAlbumsCompleted += h, () => repository.GetAlbumsAsync(status.TotalAlbums)).Albums;
        Assert.Equal("Low Tide,Glass Rooms,Four Corners", string.Join(",", albums));
        Assert.Equal(3, Wait<GetArtistsCompletedEventArgs>(h => repository.GetArtistsCompleted += h, () => repository.GetArtistsAsync(status.TotalArtists)).Artists.Count);
    }

    [Fact]
    public void SongsOfAnAlbumAreOnlyThatAlbumsSongs()
    {
        SqueezeConfig.SetConfig("localhost", Port);
        var albums = Wait<GetAlbumsCompletedEventArgs>(h => repository.GetAlbumsCompleted += h, () => repository.GetAlbumsAsync(3)).Albums;
        var songs = Wait<GetSongsCompletedEventArgs>(h => repository.GetSongsFromAlbumCompleted += h, () => repository.GetSongsFromAlbumAsync(albums[1])).Songs;
        Assert.Equal("Open Window,Quiet Hours", string.Join(",", songs));
    }

    [Fact]
    public void PlayersAreListedWithThePlaylistOfEach()
    {
        SqueezeConfig.SetConfig("localhost", Port);
        var players = Wait<GetPlayersCompletedEventArgs>(h => repository.GetPlayersCompleted += h, repository.GetPlayersAsync).Players;
        Assert.Equal("Kitchen,Study", string.Join(",", players));
        // The second player's playlist is empty, so the stub omits playlist_loop, Loop gives an
        // empty list, and the join yields an empty string.
        foreach (var (player, playlist) in new[] { (players[0], "Open Window,Salt Air,Crossing"), (players[1], "") })
        {
            var status = Wait<GetPlayerStatusCompletedEventArgs>(h => repository.GetPlayerStatusCompleted += h, () => repository.GetPlayerStatusAsync(player)).PlayerStatus;
            Assert.Equal(playlist, string.Join(",", status.Playlist));
        }
    }

    [Fact]
    public void HostWithNoServerRaisesOnError()
    {
        SqueezeConfig.SetConfig("localhost", FreePort());
        // Marking the error handled stops Request rethrowing it on the pool thread, which would
        // otherwise end the test run.
        repository.OnError += (sender, e) => e.Handled = true;
        Assert.NotNull(Wait<SqueezeErrorEventArgs>(h => repository.OnError += h, repository.GetServerStatusAsync).Exception);
    }
}
