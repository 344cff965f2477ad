/*
 * Writes values of each kind through DataFile, flushes them and reads them back through a new
 * instance, and checks defaults for missing keys and a backup taken before DeleteAll.
 */
using System;
using System.IO;
using Xunit;

namespace BagIt.Tests
{
	public class DataFileTests
	{
		/// <summary>
		/// A new folder name on each call; it is not created here, so creating it is left to
		/// DataFile.
		/// </summary>
		static string TempFile()
		{
			string dir = Path.Combine(Path.GetTempPath(), "bagit-tests", Guid.NewGuid().ToString("N"));
			return Path.Combine(dir, "profile0.txt");
		}

		[Fact]
		public void ValuesRoundTripThroughTheFileAndMissingKeysKeepTheirDefaults()
		{
			string path = TempFile();
			DataFile file = new DataFile(path);
			// A file that does not exist yet holds no keys.
			Assert.False(file.HasKey("name"));
			file.SetString("name", "profile0");
			file.SetInt("1-0_stars", 3);
			file.SetBool("2_unlocked", true);
			file.SetFloat("analyticsTotalTime", 12.5f);
			// A key holding DataFile.VALUE_DELIMITER and a value holding '>' must both come back
			// unchanged.
			file.SetString("Check" + DataFile.VALUE_DELIMITER + "DateStack", "1>2");
			file.Flush(false);

			// A second instance sees only what Flush wrote, not the first one's memory.
			DataFile read = new DataFile(path);
			Assert.Equal("profile0", read.GetString("name"));
			Assert.Equal(3, read.GetInt("1-0_stars"));
			Assert.True(read.GetBool("2_unlocked"));
			Assert.Equal(12.5f, read.GetFloat("analyticsTotalTime"));
			Assert.Equal("1>2", read.GetString("Check" + DataFile.VALUE_DELIMITER + "DateStack"));
			// Missing keys give the default passed in.
			Assert.Equal(7, read.GetInt("3_stars", 7));
			Assert.False(read.GetBool("9_unlocked", false));
			Assert.Equal("None", read.GetString("settingsLanguage", "None"));
		}

		[Fact]
		public void DeleteAllAndBackup()
		{
			string path = TempFile();
			DataFile file = new DataFile(path);
			file.SetInt("starCount", 5);
			// The backup is taken before DeleteAll, so it still holds starCount 5 after the main
			// file is cleared and flushed.
			file.SaveBackup();
			file.DeleteAll();
			file.Flush(false);

			Assert.False(new DataFile(path).HasKey("starCount"));
			// The backup sits beside the file, named with "_backup" before the extension:
			// profile0.txt gives profile0_backup.txt.
			Assert.Equal(5, new DataFile(Path.Combine(Path.GetDirectoryName(path), "profile0_backup.txt")).GetInt("starCount"));
		}
	}
}
