/*
 * Runs the launcher through its Main in a prepared work and client folder using LauncherRun, then
 * checks what each run leaves behind. Those traces are the log text, the message boxes shown, the
 * processes recorded as started, and files written or replaced. A test that changes the
 * configuration edits Config, or sets Answer, after creating the LauncherRun and before calling
 * Run or RunWith. The last tests call Program's static helpers directly: version comparison,
 * string decryption and zip extraction.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Newtonsoft.Json.Linq;
using NorleTro;
using Xunit;

namespace RALNEBEX.Tests
{
    /// <summary>The launcher's jobs, each through Main as GartaFen.exe runs it, then the rules they rest on.</summary>
    public class LauncherTests
    {
        /// <summary>
        /// Both the Answer delegate and the Messages checks compare against this text. It must
        /// equal the launcher's prompt exactly, or the Yes branch is never taken.
        /// </summary>
        private const string UpdateQuestion = "Do you want to update latest Application?";

        [Fact]
        public void StartShowsTheTrayNoticeAndProgressWindowAndWritesTheDailyLog()
        {
            var run = new LauncherRun();
            string log = run.Run();

            Assert.Contains("GartaFen Started at", log);
            Assert.Contains("Startexe", run.LogWhenMainReturned);
            Assert.Contains("GartaFen", run.Windows);
            // The tray title is expected to join the member name used throughout these tests with
            // "_GartaFen". The text is compared with the configured NotifyTooltip.
            Assert.Equal("MEMBER1_GartaFen", Program.notify.BalloonTipTitle);
            Assert.Equal((string)run.Config["NotifyTooltip"], Program.notify.BalloonTipText);
        }

        [Fact]
        public void TheLauncherTypePicksTheRegistryKeyAndExeOfTheInstalledClient()
        {
            // Passing "TWS" switches the expected executable from DietClient.exe to
            // RALNEBEXClient.exe. The log line checks both the launcher's version and the
            // installed client's version.
            var run = new LauncherRun("TWS");
            string log = run.Run();

            Assert.Contains("Launcherversion :1.0.0.0Local RALNEBEXClient.exe Version1.0.0.1", log);
            Assert.Contains("RALNEBEXClient.exe started", run.Started());
        }

        [Fact]
        public void MemberSettingsComeOverS3WhenSftpCannotConnectAndS3IsSavedAsTheSource()
        {
            var run = new LauncherRun();
            // Setting port 1 makes the SFTP attempt fail. The member settings and the masters must
            // then arrive over S3, and S3 must be written back to Config.json as the source.
            run.Config["LoginSettings"]["port"] = 1;
            run.Run();

            Assert.Equal("S3", (string)JObject.Parse(File.ReadAllText(Path.Combine(run.Work, "Config.json")))["SourceType"]);
            Assert.Equal("MEMBER1", (string)JObject.Parse(File.ReadAllText(Path.Combine(run.Work, "MemberConfig.json")))["LoginSettings"]["MemberName"]);
            Assert.True(File.Exists(Path.Combine(run.Client, "Masters", "NSE_Securities.txt")));
            Assert.Contains("DietClient.exe started", run.Started());
        }

        [Fact]
        public void ANewerLauncherIsDownloadedUnzippedAndItsBatStarted()
        {
            var run = new LauncherRun();
            string log = run.Run();

            Assert.Contains("LauncherDownloaded successfully", log);
            Assert.True(File.Exists(Path.Combine(run.Client, "NewLauncher", "GartaFen.exe.config")));
            Assert.Contains("UpdateLauncher.bat started", run.Started());
        }

        [Fact]
        public void DailyFilesAreDownloadedWhenMastersZipIsOlderThanTodayElseTheLocalOneIsUnzipped()
        {
            // There are two runs. The archive stamped yesterday is older than today, so the daily
            // files are expected to download. The archive stamped now is not, so only the local
            // archive's contents are expected.
            foreach (DateTime written in new[] { DateTime.Today.AddDays(-1), DateTime.Now })
            {
                var run = new LauncherRun();
                string masters = Path.Combine(run.Client, "Masters");
                Directory.CreateDirectory(masters);
                using (ZipArchive zip = System.IO.Compression.ZipFile.Open(Path.Combine(masters, "Masters.zip"), ZipArchiveMode.Create))
                    using (var writer = new StreamWriter(zip.CreateEntry("Local.txt").Open()))
                        writer.Write("local masters");
                File.SetLastWriteTime(Path.Combine(masters, "Masters.zip"), written);
                run.Run();

                // Traced: yesterday < Today is true, so all four downloaded files must exist. Now
                // < Today is false, so none of them may exist.
                bool downloaded = written < DateTime.Today;
                Assert.Equal(downloaded, File.Exists(Path.Combine(masters, "NSE_Securities.txt")));
                Assert.Equal(downloaded, File.Exists(Path.Combine(run.Client, "ErrorCodes", "ErrorCodes.dat")));
                Assert.Equal(downloaded, File.Exists(Path.Combine(run.Client, "BhavCopy", "BhavCopy.csv")));
                Assert.Equal(downloaded, File.Exists(Path.Combine(run.Client, "Misc.txt")));
                // Local.txt comes only from the archive made above, so it is checked in both runs.
                Assert.True(File.Exists(Path.Combine(masters, "Local.txt")));
            }
        }

        [Fact]
        public void YesToTheUpdateBacksUpOnlyTheReplacedFilesAndUnzipsTheClientNoSkipsIt()
        {
            // Only the update prompt gets Yes; every other message box gets No.
            var yes = new LauncherRun { Answer = text => text == UpdateQuestion ? DialogResult.Yes : DialogResult.No };
            yes.Run();
            Assert.Contains(UpdateQuestion, yes.Messages);
            Assert.Equal("sample DietClient.dll\n", File.ReadAllText(Path.Combine(yes.Client, "DietClient.dll")));
            Assert.True(File.Exists(Path.Combine(yes.Client, "Release.txt")));
            Assert.Contains("\"version\": \"1.0.0.2\"", File.ReadAllText(Path.Combine(yes.Client, "Version.json")));
            // Single() fails if the Backup folder holds zero or several DIET_ archives. The
            // archive's one entry must hold the content from before the update, so only files the
            // update replaces are backed up.
            using (ZipArchive backup = System.IO.Compression.ZipFile.OpenRead(Directory.GetFiles(Path.Combine(yes.Client, "Backup"), "DIET_*.zip").Single()))
            {
                Assert.Equal("DietClient.dll", backup.Entries.Single().FullName);
                using (var reader = new StreamReader(backup.Entries.Single().Open()))
                    Assert.Equal("installed DietClient.dll\n", reader.ReadToEnd());
            }

            // This run sets no Answer and is expected to decline the update. The client files,
            // Release.txt and Version.json must stay as installed.
            var no = new LauncherRun();
            no.Run();
            no.Started();
            Assert.Contains(UpdateQuestion, no.Messages);
            Assert.Contains("User skipped the update exe", no.Log);
            Assert.Equal("installed DietClient.dll\n", File.ReadAllText(Path.Combine(no.Client, "DietClient.dll")));
            Assert.False(File.Exists(Path.Combine(no.Client, "Release.txt")));
            Assert.DoesNotContain("1.0.0.2", File.ReadAllText(Path.Combine(no.Client, "Version.json")));
        }

        [Fact]
        public void TheMembersRegFileGoesThroughRegeditBeforeTheClientStarts()
        {
            var run = new LauncherRun();
            run.Run();

            string[] started = run.Started().Split('\n');
            // Comparing the third-last and second-last recorded lines requires the regedit call to
            // come immediately before the client start.
            Assert.Equal("regedit /S " + run.Client + "/DietClient32.reg", started[started.Length - 3]);
            Assert.Equal("DietClient.exe started", started[started.Length - 2]);

            var noRegedit = new LauncherRun();
            // Removing the regedit stub's folder from PATH leaves regedit unavailable. The only
            // message apart from the update prompt must then be the generic error.
            noRegedit.RunWith("PATH", Environment.GetEnvironmentVariable("PATH").Replace(Path.Combine(LauncherRun.Root, "stubs", "regedit") + ":", ""));
            Assert.Equal(new[] { "Something went wrong.Contact Administrator." }, noRegedit.Messages.Where(m => m != UpdateQuestion));
        }

        [Fact]
        public void WithoutConfigItStopsWithAMessageAndWithoutMemberSettingsItStartsTheExistingClient()
        {
            var noConfig = new LauncherRun();
            // With no Config.json the launcher must stop after one message and start nothing, so
            // Started() is empty.
            string log = noConfig.Run(writeConfig: false);
            Assert.Contains("jsondata not loaded", log);
            Assert.Equal(new[] { "Something went wrong.Contact Administrator." }, noConfig.Messages);
            Assert.Equal("", noConfig.Started());

            var unknownMember = new LauncherRun();
            unknownMember.Config["SourceType"] = "S3";
            // An S3 member folder that does not exist is logged. The client already installed is
            // started anyway.
            unknownMember.Config["LoginSettings"]["MemberName"] = "NOSUCHMEMBER";
            log = unknownMember.Run();
            Assert.Contains("S3bucket Path not exist", log);
            Assert.Contains("Member Config not able to download properly", log);
            Assert.Contains("DietClient.exe started", unknownMember.Started());

            var offline = new LauncherRun();
            offline.Config["LoginSettings"]["port"] = 1;
            // With SFTP on port 1 and S3 pointed at a closed local port, both sources fail. The
            // pause lets any later start be recorded, so Assert.Single also catches a second
            // client start.
            offline.RunWith("AWS_ENDPOINT_URL_S3", "http://127.0.0.1:1");
            Thread.Sleep(1000);
            Assert.Single(offline.Started().Split('\n'), line => line == "DietClient.exe started");
        }

        [Fact]
        public void VersionsDifferWhenTheirNumbersDoWithFourPartsOrMore()
        {
            // compareversion returns true when the versions differ and false when they match,
            // including versions of five parts.
            Assert.False(Program.compareversion("1.0.0.1", "1.0.0.1"));
            Assert.True(Program.compareversion("1.0.0.2", "1.0.0.1"));
            Assert.False(Program.compareversion("1.0.0.1.5", "1.0.0.1.5"));
            Assert.True(Program.compareversion("1.0.0.1.6", "1.0.0.1.5"));
        }

        [Fact]
        public void DecryptStringReadsTheShippedConfigsSecrets()
        {
            JObject config = JObject.Parse(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.json")));
            // The access key stored in the shipped Config.json must decrypt to the expected text.
            Assert.Equal("S3RVER", Program.DecryptString((string)config["LoginSettings"]["S3accessKey"]));
        }

        [Fact]
        public void UnzipMakesTheFoldersOfItsEntriesAndSkipsAnEntryThatPointsOutsideItsFolder()
        {
            // The zip sits in an "inner" folder under a unique temp folder, so "../outside.txt"
            // would land in that unique parent and not in a shared location.
            string folder = Path.Combine(Path.GetTempPath(), "gartafen-unzip-" + Guid.NewGuid().ToString("N"), "inner");
            Directory.CreateDirectory(folder);
            string zip = Path.Combine(folder, "Masters.zip");
            using (var output = new ZipOutputStream(File.Create(zip)))
            {
                foreach (string name in new[] { "../outside.txt", "sub/nested.txt", "inside.txt" })
                {
                    output.PutNextEntry(new ZipEntry(name));
                    output.Write(new byte[] { 65 }, 0, 1);
                }
            }
            // Entries are expected next to the zip, with "sub" created for the nested entry. The
            // entry that climbs out of the folder must not be written.
            Program.UnzipBinaries(zip);

            Assert.True(File.Exists(Path.Combine(folder, "inside.txt")));
            Assert.True(File.Exists(Path.Combine(folder, "sub", "nested.txt")));
            Assert.False(File.Exists(Path.Combine(folder, "..", "outside.txt")));
        }
    }
}
