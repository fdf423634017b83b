/*
 * Tests drive MediaManagerConfig and PlaylistConfig against the shared Config store. They read the
 * store's private values dictionary by reflection, so a section's keys can be listed, removed and
 * compared. The recurring pattern is: register a section's defaults, change every value, reset,
 * and compare the result with the registered defaults. A config obtained through Instance reads
 * and writes the store directly. A config built with new works on a copy taken when it is
 * constructed, until SaveToConfig writes all of the copy's values back.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BelsaTra.BaseServicesNet;
using ManagedConfig;
using Xunit;
using static ManagedConfig.MediaManagerConfig;

namespace MediaManager.Tests;

public class ConfigTests : TestHost
{
    static Config Store => Config.Instance;

    /// <summary>
    /// The reflection targets the private field named values, and the cast requires it to be a
    /// Dictionary&lt;string, object&gt;. The returned dictionary is the store's own object, so
    /// removing from it changes the store.
    /// </summary>
    static Dictionary<string, object> All => (Dictionary<string, object>)typeof(Config).GetField("values", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Store);

    /// <summary>
    /// StartsWith here is case sensitive, so callers must pass the prefix in the exact casing the
    /// keys use.
    /// </summary>
    static Dictionary<string, object> Values(string prefix) => All.Where(p => p.Key.StartsWith(prefix)).ToDictionary(p => p.Key, p => p.Value);

    // Register keeps existing values, so the section's keys are taken out of the store first.
    static Dictionary<string, object> RegisteredDefaults(string prefix, System.Action register)
    {
        // Values builds a new dictionary, so removing keys from All while looping over its keys
        // does not disturb the loop.
        foreach (var key in Values(prefix).Keys)
            All.Remove(key);
        register();
        return Values(prefix);
    }

    static void SetOthers(string prefix)
    {
        foreach (var p in Values(prefix))
        {
            // Each value is changed according to its type so that it surely differs from the
            // default: bools are flipped, ints are raised by 2, and anything else gets an x
            // appended (a null value becomes just x).
            if (p.Value is bool b) Store.Set(p.Key, !b);
            else if (p.Value is int i) Store.Set(p.Key, i + 2);
            else Store.Set(p.Key, p.Value + "x");
        }
    }

    [Fact]
    public void MediaManagerConfig_RegisterThenInstanceReadsAndWritesStore()
    {
        new MediaManagerConfig().RegisterConfigValues();
        Instance.ShowGenres = true;
        Assert.True(Store.Is(key_ShowGenres));
        Instance.ViewDisplayType = ViewDisplayTypes.Details;
        // Enum values are stored as ints, and Details is stored as 2.
        Assert.Equal(2, Store.GetInt(key_ViewDisplayType));
        Store.Set(key_TopRowHeight, "3*");
        Store.Set(key_ArtistDisplayMode, (int)ArtistDisplayModes.Text);
        Assert.Equal("3*", Instance.TopRowHeight);
        Assert.Equal(ArtistDisplayModes.Text, Instance.ArtistDisplayMode);
    }

    [Fact]
    public void MediaManagerConfig_DefaultsOfRegisterAndResetAgree()
    {
        var defaults = RegisteredDefaults("USER.MediaManager.", () => new MediaManagerConfig().RegisterConfigValues());
        // The count has to match the number of keys the section registers.
        Assert.Equal(30, defaults.Count);
        Assert.True(Instance.ShowArtists && Instance.CombineDuplicates && !Instance.ShowGenres);
        Assert.Equal(ArtistDisplayModes.Small, Instance.ArtistDisplayMode);
        Assert.Equal(("*", "2*", ""), (Instance.TopRowHeight, Instance.BottomRowHeight, Instance.Devices));

        SetOthers("USER.MediaManager.");
        // ResetToDefaults must restore exactly what registration wrote, key for key.
        Instance.ResetToDefaults();
        Assert.Equal(defaults, Values("USER.MediaManager."));
    }

    [Fact]
    public void MediaManagerConfig_OfflineWorksOnSnapshotUntilSave()
    {
        new MediaManagerConfig().RegisterConfigValues();
        // Resetting first means the copy taken by the next constructor holds default values.
        Instance.ResetToDefaults();
        var offline = new MediaManagerConfig();
        Store.Set(key_PrimaryDevice, "store");
        Instance.MaeViewDisplayType = MaeViewDisplayTypes.Details;
        // Changes made to the store after the offline copy was built do not reach that copy.
        Assert.Equal("", offline.PrimaryDevice);
        Assert.Equal(MaeViewDisplayTypes.RichList, offline.MaeViewDisplayType);

        offline.ShowAlbums = true;
        offline.ResetToDefaults();
        offline.ShareId = "id";
        // Resetting and editing the copy leaves the store untouched until SaveToConfig is called.
        Assert.Equal("", Instance.ShareId);
        Assert.Equal("store", Instance.PrimaryDevice);
        offline.SaveToConfig();
        Assert.Equal("id", Instance.ShareId);
        // Saving writes every value in the copy, not only the changed ones. PrimaryDevice
        // therefore returns to its empty default, and ShowAlbums ends false because the reset
        // undid it.
        Assert.Equal("", Instance.PrimaryDevice);
        Assert.Equal(MaeViewDisplayTypes.RichList, Instance.MaeViewDisplayType);
        Assert.False(Instance.ShowAlbums);
    }

    [Fact]
    public void MediaManagerConfig_IsKeyMineAfterRegister()
    {
        var config = new MediaManagerConfig();
        // IsKeyMine is false before registration. Afterwards it accepts any key under the section
        // prefix regardless of case, and it rejects another section's key, the empty string and
        // null.
        Assert.False(config.IsKeyMine(key_ShowGenres));
        config.RegisterConfigValues();
        Assert.True(config.IsKeyMine(key_ShowGenres));
        Assert.True(config.IsKeyMine("user.mediamanager.Other"));
        Assert.False(config.IsKeyMine(PlaylistConfig.key_CurrentPlaylist));
        Assert.False(config.IsKeyMine(""));
        Assert.False(config.IsKeyMine(null));
    }

    [Fact]
    public void PlaylistConfig_RegisterOnlineOfflineResetAndIsKeyMine()
    {
        var config = new PlaylistConfig();
        Assert.False(config.IsKeyMine(PlaylistConfig.key_AppendToBottom));
        // The method group is passed, so registration runs only after the section's keys have been
        // cleared.
        var defaults = RegisteredDefaults("USER.Playlist.", config.RegisterConfigValues);
        Assert.True(config.IsKeyMine("USER.PLAYLIST.Any"));
        Assert.False(config.IsKeyMine(key_ShowGenres));
        Assert.Equal(7, defaults.Count);
        var online = PlaylistConfig.Instance;
        Assert.Equal((4, 0, true, false, ""), (online.SmartPlaylistSortBy, online.SmartPlaylistGroupBy, online.AppendToBottom, online.AppendNewRecordings, online.CurrentPlaylistMp));

        var offline = new PlaylistConfig();
        online.CurrentPlaylist = "a";
        Assert.Equal("a", Store.GetString(PlaylistConfig.key_CurrentPlaylist));
        Store.Set(PlaylistConfig.key_SmartPlaylistGroupBy, 3);
        // The online instance reads the store on every get, so a value set directly in the store
        // is seen at once.
        Assert.Equal(3, online.SmartPlaylistGroupBy);
        Assert.Equal("", offline.CurrentPlaylist);
        offline.RecentPlaylists = "r";
        Assert.Equal("", online.RecentPlaylists);
        offline.SaveToConfig();
        // Saving also writes the copy's untouched defaults, so CurrentPlaylist goes back to empty
        // and SmartPlaylistGroupBy to 0.
        Assert.Equal(("r", "", 0), (online.RecentPlaylists, online.CurrentPlaylist, online.SmartPlaylistGroupBy));

        SetOthers("USER.Playlist.");
        online.ResetToDefaults();
        Assert.Equal(defaults, Values("USER.Playlist."));
    }
}
