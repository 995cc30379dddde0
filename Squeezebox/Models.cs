/*
 * Plain classes that Newtonsoft.Json fills from the server's result objects; JsonProperty
 * attributes map the server's field names, some containing spaces, and the ToString overrides give
 * the text that lists show and that the tests join.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Squeezebox
{
    public class ServerStatus
    {
        [JsonProperty("info total albums")]
        public int TotalAlbums { get; set; }

        [JsonProperty("info total artists")]
        public int TotalArtists { get; set; }
    }

    public class Album
    {
        /// <summary>
        /// Needs no attribute because Newtonsoft matches the JSON name id case-insensitively;
        /// GetSongsFromAlbumAsync sends it as album_id.
        /// </summary>
        public int Id { get; set; }

        [JsonProperty("album")]
        public string Title { get; set; }

        public override string ToString() => Title;
    }

    /// <summary>
    /// With no properties, each artist deserialises to an empty object, so only the number of
    /// artists carries information.
    /// </summary>
    public class Artist
    {
    }

    public class Song
    {
        public string Title { get; set; }

        public override string ToString() => Title;
    }

    public class Player
    {
        [JsonProperty("playerid")]
        public string Id { get; set; }

        public string Name { get; set; }

        public override string ToString() => Name;
    }

    public class PlayerStatus
    {
        public List<Song> Playlist { get; set; }
    }
}
