using System;
using System.IO;
using Elnerex.UsageLog.Common;
using Elnerex.UsageLog.Common.Utilities;
using Microsoft.Win32;
using Xunit;

namespace Elnerex.Tests.P003
{
    public class UsageLogCommonTests
    {
        [Fact]
        public void SettingsAreReadFromTheRegistryAndAStoredZeroFallsBackToTheDefault()
        {
            RegistryUtils.WriteHkcuRegistryValue(Constants.MmSettingsKeyName, Constants.UsageLogFolderSizeLimitValueName, 7, RegistryValueKind.DWord);
            RegistryUtils.WriteHkcuRegistryValue(Constants.MmSettingsKeyName, Constants.UsageLogBufferSizeValueName, 0, RegistryValueKind.DWord);
            // A fresh start: the settings another test's usage log loaded in this process are dropped.
            typeof(SettingsManager).GetField("_instance", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).SetValue(null, null);
            var settings = SettingsManager.GetSettings();

            Assert.Equal(7, settings.GetLogFolderSizeLimit());
            Assert.Equal(Constants.DefaultLogBufferSize, settings.GetLogBufferSize());
            Assert.Equal(Constants.DefaultLogBufferSize, RegistryUtils.ReadHkcuRegistryValue(Constants.MmSettingsKeyName, Constants.UsageLogBufferSizeValueName));
            Assert.EndsWith(".txt", settings.GetLogFilePath());
            Assert.Equal(settings.GetUserGuid().ToString(), RegistryUtils.ReadHkcuRegistryValue(Constants.MmSettingsKeyName, Constants.UserGuidValueName));
        }

        [Fact]
        public void CompressedFileDecompressesToTheSameBytes()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            string file = Path.Combine(dir, "log.txt");
            File.WriteAllText(file, "<log><event id=\"1\"/></log>");
            string compressed = file;

            Assert.True(Compression.CompressFile(ref compressed, true, null));
            Assert.Equal(file + ".gzip", compressed);
            Assert.False(Compression.CompressFile(ref file, false, null)); // the .gzip exists and overwrite is off
            Assert.True(Compression.DecompressFile(compressed, Path.Combine(dir, "out.txt"), true, null));
            Assert.Equal("<log><event id=\"1\"/></log>", File.ReadAllText(Path.Combine(dir, "out.txt")));
        }

        [Fact]
        public void PathHelpersMeasureTheFolderAndDeleteTheOldestFile()
        {
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;
            File.WriteAllBytes(Path.Combine(dir, "old.txt"), new byte[Constants.BytesPerMegabyte]);
            File.SetCreationTime(Path.Combine(dir, "old.txt"), DateTime.Now.AddDays(-2));
            File.WriteAllBytes(Path.Combine(dir, "new.txt"), new byte[Constants.BytesPerMegabyte + 10]);

            Assert.Equal(2, PathUtils.GetFolderSizeInMegabytes(dir));
            PathUtils.DeleteOldestFile(dir);
            Assert.False(File.Exists(Path.Combine(dir, "old.txt")));
            Assert.True(File.Exists(Path.Combine(dir, "new.txt")));
        }

        [Fact]
        public void RegistryHelpersInitializeOnlyMissingValuesAndParseRegistryDates()
        {
            string key = Constants.MmSettingsKeyName + @"Tests\" + Guid.NewGuid();
            Assert.Equal(5, RegistryUtils.InitializeHkcuRegistryValue(key, "Value", 5, RegistryValueKind.DWord));
            Assert.Equal(5, RegistryUtils.InitializeHkcuRegistryValue(key, "Value", 9, RegistryValueKind.DWord));
            Assert.Null(RegistryUtils.ReadHkcuRegistryValue(key, "Missing"));

            Assert.Equal(new DateTime(2011, 3, 14, 13, 5, 9, DateTimeKind.Utc), Utils.ParseMmRegistryDateTime("3-14-2011|13:05:09"));
            Assert.Throws<ArgumentException>(() => Utils.ParseMmRegistryDateTime("3-14-2011"));
        }
    }
}
