/*
 * Event argument types that SqueezeRepository fills when a request finishes, one per kind of
 * result, each carrying the parsed model objects; SqueezeErrorEventArgs instead carries the
 * exception caught while a request ran.
 */
using System;
using System.Collections.Generic;

namespace Squeezebox
{
    public class SqueezeErrorEventArgs : EventArgs
    {
        public Exception Exception { get; set; }
        /// <summary>
        /// A handler sets this to true to stop the repository rethrowing the exception on its
        /// thread-pool thread, where an unhandled exception ends the process.
        /// </summary>
        public bool Handled { get; set; }
    }

    public class GetServerStatusCompletedEventArgs : EventArgs
    {
        public ServerStatus ServerStatus { get; set; }
    }

    public class GetAlbumsCompletedEventArgs : EventArgs
    {
        public List<Album> Albums { get; set; }
    }

    public class GetArtistsCompletedEventArgs : EventArgs
    {
        public List<Artist> Artists { get; set; }
    }

    public class GetSongsCompletedEventArgs : EventArgs
    {
        public List<Song> Songs { get; set; }
    }

    public class GetPlayersCompletedEventArgs : EventArgs
    {
        public List<Player> Players { get; set; }
    }

    public class GetPlayerStatusCompletedEventArgs : EventArgs
    {
        public PlayerStatus PlayerStatus { get; set; }
    }
}
