/*
 * Fetches Squeezebox library and player data over JSON-RPC and reports each answer through an
 * event. Every public method hands a command array to Request, which posts it from a thread-pool
 * thread to the host and port in SqueezeConfig, read only when the work item runs, and passes the
 * reply's result object to a callback that builds model objects and raises the matching Completed
 * event. Failures raise OnError instead.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Squeezebox
{
    public class SqueezeRepository
    {
        /// <summary>
        /// Count sent by the requests that take none from the caller, so songs, players or playlist
        /// entries past the first 100 are not fetched.
        /// </summary>
        private const int PageSize = 100;

        public event EventHandler<SqueezeErrorEventArgs> OnError;
        public event EventHandler<GetServerStatusCompletedEventArgs> GetServerStatusCompleted;
        public event EventHandler<GetAlbumsCompletedEventArgs> GetAlbumsCompleted;
        public event EventHandler<GetArtistsCompletedEventArgs> GetArtistsCompleted;
        public event EventHandler<GetSongsCompletedEventArgs> GetSongsFromAlbumCompleted;
        public event EventHandler<GetPlayersCompletedEventArgs> GetPlayersCompleted;
        public event EventHandler<GetPlayerStatusCompletedEventArgs> GetPlayerStatusCompleted;

        public void GetServerStatusAsync()
        {
            // A start and count of zero ask for no loop items, only the totals read into
            // ServerStatus.
            Request("", result => GetServerStatusCompleted?.Invoke(this, new GetServerStatusCompletedEventArgs { ServerStatus = result.ToObject<ServerStatus>() }), "serverstatus", 0, 0);
        }

        public void GetAlbumsAsync(int count)
        {
            Request("", result => GetAlbumsCompleted?.Invoke(this, new GetAlbumsCompletedEventArgs { Albums = Loop<Album>(result, "albums_loop") }), "albums", 0, count);
        }

        public void GetArtistsAsync(int count)
        {
            Request("", result => GetArtistsCompleted?.Invoke(this, new GetArtistsCompletedEventArgs { Artists = Loop<Artist>(result, "artists_loop") }), "artists", 0, count);
        }

        public void GetSongsFromAlbumAsync(Album album)
        {
            // The filter goes as a single word after start and count, for example album_id:7 for
            // an album whose Id is 7.
            Request("", result => GetSongsFromAlbumCompleted?.Invoke(this, new GetSongsCompletedEventArgs { Songs = Loop<Song>(result, "titles_loop") }), "titles", 0, PageSize, "album_id:" + album.Id);
        }

        public void GetPlayersAsync()
        {
            Request("", result => GetPlayersCompleted?.Invoke(this, new GetPlayersCompletedEventArgs { Players = Loop<Player>(result, "players_loop") }), "players", 0, PageSize);
        }

        public void GetPlayerStatusAsync(Player player)
        {
            Request(player.Id, result => GetPlayerStatusCompleted?.Invoke(this, new GetPlayerStatusCompletedEventArgs { PlayerStatus = new PlayerStatus { Playlist = Loop<Song>(result, "playlist_loop") } }), "status", 0, PageSize);
        }

        private static List<T> Loop<T>(JObject result, string name)
        {
            // A missing loop gives an empty list rather than null, since the server leaves out a
            // loop with no items.
            return result[name]?.ToObject<List<T>>() ?? new List<T>();
        }

        // Runs the request on the thread pool and hands the answer's "result" object to completed.
        private void Request(string playerId, Action<JObject> completed, params object[] command)
        {
            ThreadPool.QueueUserWorkItem(delegate
            {
                try
                {
                    string body = JsonConvert.SerializeObject(new { id = 1, method = "slim.request", @params = new object[] { playerId, command } });
                    string answer = new WebClient().UploadString("http://" + SqueezeConfig.Host + ":" + SqueezeConfig.Port + "/jsonrpc.js", body);
                    // The callback, and so every Completed handler, runs on this pool thread; an
                    // exception thrown in a handler lands in the catch below just like a network
                    // failure.
                    completed((JObject)JObject.Parse(answer)["result"]);
                }
                catch (Exception ex)
                {
                    var args = new SqueezeErrorEventArgs { Exception = ex };
                    OnError?.Invoke(this, args);
                    if (!args.Handled)
                    {
                        // Rethrown on a pool thread, the exception ends the process.
                        throw;
                    }
                }
            });
        }
    }
}
