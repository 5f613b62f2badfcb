/*
 * Checks the application's services, each on a fresh Player: the PlayerPrefs wrapper and its
 * persistence, the choice of language from the current culture, and the frame rate, battery,
 * memory and Android permission monitors reached through the SystemManager. Each test sets
 * culture, memory, battery or frame pacing through Host, then advances frames so the monitors can
 * sample.
 */
using System;
using System.IO;
using LannoLor.Application.Systems;
using StandIn;
using UnityEngine;
using Xunit;

namespace LannoLor.Tests
{
    public class ServiceTests
    {
        [Fact]
        public void PreferencesKeepTheirValuesUnderTheProductsKeys()
        {
            var prefs = new Player().App.PlayerPrefsManager;

            // A preference is stored under the product prefix plus its lowercased name, so Volume
            // becomes DefaultCompany.LannoLor.volume. Lookups ignore case and return the same
            // object for VOLUME.
            var volume = prefs.GetPreference("Volume", 0.5f);
            Assert.Equal(0.5f, volume.Value);
            volume.Value = 0.8f;
            Assert.Equal(0.8f, PlayerPrefs.GetFloat("DefaultCompany.LannoLor.volume"));
            Assert.Same(volume, prefs.GetPreference<float>("VOLUME"));

            var name = prefs.GetPreference("Name", "nobody");
            var level = prefs.GetPreference("Level", 3);
            // A bool is written as an int, so false reads back as 0.
            var sound = prefs.GetPreference("Sound", true);
            name.Value = "Ann";
            level.Value = 4;
            sound.Value = false;
            Assert.Equal("Ann", PlayerPrefs.GetString("DefaultCompany.LannoLor.name"));
            Assert.Equal(4, PlayerPrefs.GetInt("DefaultCompany.LannoLor.level"));
            Assert.Equal(0, PlayerPrefs.GetInt("DefaultCompany.LannoLor.sound"));

            // Reset removes the stored key rather than writing the default value.
            name.Reset();
            Assert.False(PlayerPrefs.HasKey("DefaultCompany.LannoLor.name"));

            // Only string, int, float and bool are accepted; a double default throws, and the
            // message carries the type's full name.
            var exception = Assert.Throws<Exception>(() => prefs.GetPreference("Ratio", 0.5d));
            Assert.Equal("Template type should only be string, int, float, or bool, but NOT System.Double", exception.Message);
        }

        [Fact]
        public void WhatTheApplicationSavedIsThereAfterANewStart()
        {
            // Deletes the prefs file first so values from earlier tests cannot satisfy the
            // assertions.
            File.Delete(Player.PlayerPrefsPath);
            var player = new Player();
            player.Run(1);
            player.App.PlayerPrefsManager.GetPreference("Saved", 0).Value = 7;
            // The host pause is expected to save preferences. Saved, set before the pause,
            // survives a new start, while Unsaved, set after it, reads back as its default of 0.
            Host.Pause(true);
            player.App.PlayerPrefsManager.GetPreference("Unsaved", 0).Value = 8;

            var again = new Player().App.PlayerPrefsManager;

            Assert.Equal(7, again.GetPreference("Saved", 0).Value);
            Assert.Equal(0, again.GetPreference("Unsaved", 0).Value);
        }

        [Theory]
        [InlineData("de", "German", "de", "Spielen", "Fortsetzen")]
        [InlineData("de-DE", "German", "de", "Spielen", "Fortsetzen")]
        [InlineData("fr-FR", "English", "en", "Play", "Resume")]
        public void TheLanguageFollowsTheLocale(string culture, string language, string code, string play, string resume)
        {
            // Both de and de-DE map to German with code de, while fr-FR is expected to get
            // English. The pause menu's Resume text is checked as well.
            var player = new Player(culture: culture);
            player.Run(10);

            Assert.Equal(language, I2.Loc.LocalizationManager.CurrentLanguage);
            Assert.Equal(code, I2.Loc.LocalizationManager.CurrentLanguageCode);
            Assert.Equal(play, Player.Find<I2.Loc.Localize>("Play").Translation);

            player.Look("Play");
            player.Run(14);
            player.Key("Escape");
            Assert.Equal(resume, Player.Find<I2.Loc.Localize>("Resume").Translation);
        }

        [Fact]
        public void TheLanguageIsChosenAgainWhenTheApplicationRegainsFocus()
        {
            var player = new Player(culture: "en-GB");
            player.Run(10);

            // Changing the culture alone changes nothing; once the host pauses and resumes, the
            // language is chosen again from de-AT.
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-AT");
            Host.Pause(true);
            Host.Pause(false);

            Assert.Equal("German", I2.Loc.LocalizationManager.CurrentLanguage);
            Assert.Equal("Spielen", Player.Find<I2.Loc.Localize>("Play").Translation);
        }

        [Fact]
        public void TheFramesPerSecondMonitorMeasuresAndWarns()
        {
            var player = new Player();
            var monitor = player.App.SystemManager.FramesPerSecond;
            var warnings = 0;
            monitor.LowFramesPerSecondWarning += fps => warnings++;

            // Two seconds at the normal pace read close to 60 with no warning. Two more seconds
            // with 30 passed to Host.Run drop the reading to about 30, keep the record high near
            // 60 and raise at least one warning. The ranges allow for a frame or two of rounding.
            Host.Run(2f);
            Assert.InRange(monitor.FramesPerSecond, 57, 60);
            Assert.InRange(monitor.RenderedFramesPerSecond, 57, 60);
            Assert.InRange(monitor.AverageFramesPerSecond, 57, 61);
            Assert.Equal(0, warnings);

            Host.Run(2f, 30);
            Assert.InRange(monitor.FramesPerSecond, 28, 30);
            Assert.InRange(monitor.RecordLowestFramesPerSecond, 28, 30);
            Assert.InRange(monitor.RecordHighestFramesPerSecond, 57, 60);
            Assert.True(warnings > 0);
        }

        [Fact]
        public void TheBatteryAndMemoryMonitorsFollowTheDevice()
        {
            var player = new Player();
            var battery = player.App.SystemManager.Battery;
            var memory = player.App.SystemManager.Memory;
            // Sizes are in bytes: 100L << 20 is 100 MiB allocated out of 1000 MiB reserved.
            Host.AllocatedMemory = 100L << 20;
            Host.ReservedMemory = 1000L << 20;
            Host.Frame(0.1f);
            var log = string.Empty;
            // Subscribed after the first frame, so only the changes below are logged.
            battery.OnLevelChanged += level => log += level + " ";
            battery.OnStatusChanged += status => log += status + " ";
            memory.OnLowMemoryWarning += () => log += "low ";

            Host.SetBattery(0.5f, BatteryStatus.Discharging);
            Host.Frame(0.1f);
            // A level change of 0.0005 is not reported, only the status change. Allocating 900 of
            // 1000 MiB raises one low warning, and dropping to 500 leaves 500 unused reserved
            // without a second warning.
            Host.SetBattery(0.5005f, BatteryStatus.Charging);
            Host.Frame(0.1f);
            Host.AllocatedMemory = 900L << 20;
            Host.Frame(0.1f);
            Host.AllocatedMemory = 500L << 20;
            Host.Frame(0.1f);

            Assert.Equal("0.5 Discharging Charging low ", log);
            Assert.Equal(500, memory.Profile.TotalUnusedReservedMemory);
        }

        [Fact]
        public void AndroidPermissionsGoThroughTheExtensions()
        {
            var player = new Player();
            var extensions = player.App.SystemManager.AndroidExtensions;

            Assert.False(extensions.CheckPermission(AndroidExtensions.ManifestPermissions.CAMERA));
            extensions.RequestPermission(AndroidExtensions.ManifestPermissions.CAMERA);
            Assert.True(extensions.CheckPermission(AndroidExtensions.ManifestPermissions.CAMERA));
            Assert.Empty(player.Errors);

            // An AndroidExtensions created directly, not through the SystemManager, logs one error
            // for each call, the request and the check, and its check returns false.
            var uninitialized = new AndroidExtensions();
            uninitialized.RequestPermission(AndroidExtensions.ManifestPermissions.VIBRATE);
            Assert.False(uninitialized.CheckPermission(AndroidExtensions.ManifestPermissions.CAMERA));
            Assert.Equal(new[] { "Android Extensions not Initialized.", "Android Extensions not Initialized." }, player.Errors);
        }
    }
}
