/*
 * Connects to a Squeezebox server at the host typed by the user on port 9000, then chains
 * asynchronous repository calls. Server status comes first, then albums, artists and players, then
 * the first player's status. Handlers that touch controls push the update through
 * Dispatcher.BeginInvoke at Input priority. Album selection requests that album's songs. Songs and
 * the player playlist both fill listBoxSongs, so whichever result arrives last is shown.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Squeezebox;
using System.Threading;

namespace SqueezeControl
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        private ServerStatus serverStatus;
        private Squeezebox.SqueezeRepository repository;
        private List<Album> albums;
        private List<Artist> artists;

        public MainWindow()
        {
            InitializeComponent();
        }

        private void buttonConnect_Click(object sender, RoutedEventArgs e)
        {
            SqueezeConfig.SetConfig(textBoxHostname.Text, 9000);

            // Each click builds a new repository, and every handler is attached before the first
            // request so no completion is missed.
            repository = new Squeezebox.SqueezeRepository();
            repository.OnError += new EventHandler<SqueezeErrorEventArgs>(repository_OnError);
            repository.GetServerStatusCompleted += new EventHandler<GetServerStatusCompletedEventArgs>(repository_GetServerStatusCompleted);
            repository.GetAlbumsCompleted += new EventHandler<GetAlbumsCompletedEventArgs>(repository_GetAlbumsCompleted);
            repository.GetArtistsCompleted += new EventHandler<GetArtistsCompletedEventArgs>(repository_GetArtistsCompleted);
            repository.GetSongsFromAlbumCompleted += new EventHandler<GetSongsCompletedEventArgs>(repository_GetSongsFromAlbumCompleted);
            repository.GetPlayersCompleted += new EventHandler<GetPlayersCompletedEventArgs>(repository_GetPlayersCompleted);
            repository.GetPlayerStatusCompleted += new EventHandler<GetPlayerStatusCompletedEventArgs>(repository_GetPlayerStatusCompleted);
            repository.GetServerStatusAsync();
        }

        void repository_GetPlayerStatusCompleted(object sender, GetPlayerStatusCompletedEventArgs e)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, (ThreadStart)delegate()
            {
                // Replaces any album song list already shown.
                listBoxSongs.ItemsSource = e.PlayerStatus.Playlist;
            });
        }

        void repository_GetPlayersCompleted(object sender, GetPlayersCompletedEventArgs e)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, (ThreadStart)delegate()
            {
                comboBoxPlayers.ItemsSource = e.Players;
                // With a null or empty player list, nothing is selected and no player status is
                // requested.
                if (e.Players != null && e.Players.Count > 0)
                {
                    comboBoxPlayers.SelectedIndex = 0;
                    // Only the first player's status is fetched, not whichever player the user
                    // later picks.
                    repository.GetPlayerStatusAsync(e.Players[0]);
                }
            });
        }

        void repository_GetSongsFromAlbumCompleted(object sender, GetSongsCompletedEventArgs e)
        {
            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, (ThreadStart)delegate()
            {
                listBoxSongs.ItemsSource = e.Songs;
            });
        }

        void repository_OnError(object sender, SqueezeErrorEventArgs e)
        {
            MessageBox.Show(e.Exception.Message);
            e.Handled = true;
        }

        void repository_GetArtistsCompleted(object sender, GetArtistsCompletedEventArgs e)
        {
            // Stored only; no control is bound to artists here.
            artists = e.Artists;
        }

        void repository_GetAlbumsCompleted(object sender, GetAlbumsCompletedEventArgs e)
        {
            // Assigned before the dispatched delegate, which reads the field when it later runs on
            // the UI thread.
            albums = e.Albums;

            Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Input, (ThreadStart)delegate()
            {
                listBoxAlbums.ItemsSource = albums;
            });

        }

        void repository_GetServerStatusCompleted(object sender, GetServerStatusCompletedEventArgs e)
        {
            serverStatus = e.ServerStatus;
            // The server's totals size the album and artist requests, which is why these calls
            // wait for server status. The three requests are started without waiting on one
            // another.
            repository.GetAlbumsAsync(serverStatus.TotalAlbums);
            repository.GetArtistsAsync(serverStatus.TotalArtists);
            repository.GetPlayersAsync();
        }

        private void listBoxAlbums_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectedItem is null when the selection is cleared, and then no request is sent.
            if ((sender as ListBox).SelectedItem != null)
            {
                // An item that is not an Album is passed as null.
                repository.GetSongsFromAlbumAsync((sender as ListBox).SelectedItem as Album);
            }
        }

    }
}
