/*
 * Drives the built inspecting program end to end. Each Run starts it with dotnet as a child
 * process, writes one shell command per line to its standard input, and splits what it prints at
 * "---" lines into screens that the tests search for text. Each test instance gets its own
 * temporary directory, passed to the program as XDG_DATA_HOME, so a later Run in the same test
 * sees the server address and preferences an earlier Run kept; Dispose deletes it. Connect puts
 * the commands that enter the fixture's host in Preferences in front of a test's own commands.
 * Some tests also read or change the server directly through SPCContext and its checking service,
 * between or after runs.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Peldevio.AOI.SPC;
using Xunit;

namespace Peldevio.Tests
{
    /// <summary>The inspecting program run as a user runs it: a child process driven by shell commands on standard input.</summary>
    [Collection("server")]
    public class AppTests : IDisposable
    {
        readonly ServerFixture fixture;
        readonly string data = Directory.CreateTempSubdirectory("peldevio-app-").FullName;

        public AppTests(ServerFixture fixture)
        {
            this.fixture = fixture;
            // xUnit creates a new instance for every test, so this restart happens once before
            // each test in the class.
            fixture.Restart();
        }

        public void Dispose() => Directory.Delete(data, true);

        string[] Connect(params string[] more) =>
            new[] { "settings Preferences", "type ServerBox " + fixture.Host, "click CloseButton" }.Concat(more).ToArray();

        /// <summary>
        /// Returns the screens in the order the program printed them; the test fails here on a
        /// timeout, a nonzero exit code or any output on standard error.
        /// </summary>
        async Task<string[]> Run(params string[] commands)
        {
            var psi = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Peldevio.AOI.Inspecting.dll"))
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
                StandardOutputEncoding = Encoding.UTF8,
            };
            psi.Environment["XDG_DATA_HOME"] = data;
            using var p = Process.Start(psi);
            // Both output pipes are read in the background before any command is written, so a
            // child that fills a pipe buffer cannot block while the test is still writing input.
            var output = p.StandardOutput.ReadToEndAsync();
            var errors = p.StandardError.ReadToEndAsync();
            foreach (var c in commands)
                p.StandardInput.WriteLine(c);
            // Closing standard input ends the command script; the program is then expected to exit
            // on its own within 60 seconds.
            p.StandardInput.Close();
            using (var cts = new CancellationTokenSource(60000))
                try { await p.WaitForExitAsync(cts.Token); }
                catch (OperationCanceledException) { p.Kill(true); throw new TimeoutException(await output); }
            Assert.Equal(0, p.ExitCode);
            Assert.Equal("", await errors);
            // Line endings are normalised first so the split works on every platform; for example
            // "A\r\n---\r\nB\r\n" gives the screens "A\n" and "B\n".
            return (await output).Replace("\r\n", "\n").Split("---\n");
        }

        /// <summary>
        /// The expand loads each block's alarmed components so their Defects can be checked;
        /// SingleOrDefault gives null once the inspection is deleted.
        /// </summary>
        static async Task<Inspection> Find(long id)
        {
            var ctx = new SPCContext();
            return (await ctx.ExecuteAsync(ctx.Inspections.Expand("Blocks/AlarmedComponents").Where(i => i.Id == id))).SingleOrDefault();
        }

        [Fact]
        public async Task StartShowsQueueAndSettingsCommands()
        {
            var s = await Run(Connect("wait 4000", "settings", "settings Privacy policy"));
            Assert.Contains("  AOI Inspecting\n", s[0]);
            Assert.Contains("  #1 MB-100 | MB100A01 | S1 | alarms 2 | NG 0\n", s[3]);
            Assert.Contains("  4 waiting PCBs\n", s[3]);
            Assert.StartsWith("setting: Preferences\nsetting: Privacy policy\n", s[4]);
            Assert.StartsWith("launch: http://inspection.example:8087/privacy\n", s[5]);
        }

        [Fact]
        public async Task SummaryFollowsTheServer()
        {
            var s = await Run(Connect("wait 4000"));
            // The percentage is (Total − NG) / Total: (7 − 1) / 7 ≈ 85.7 shows as 86%, and after
            // the check below (7 − 2) / 7 ≈ 71.4 shows as 71%.
            Assert.Contains("  86%\n  Total 7, pass OK 1, OK 6, NG 1, waiting 4\n", s[3]);

            // Checks inspection 4 on the server with one component given a defect and the other an
            // empty string; NG rises from 1 to 2 and waiting drops from 4 to 3.
            await SPCContext.GetCheckingService().CheckAsync(4, new Dictionary<long, string> { { 411, "缺锡" }, { 412, "" } },
                new Dictionary<long, string>(), new Dictionary<long, string>());
            // No Connect here: the server address comes from the data directory written by the
            // first run.
            s = await Run("wait 1500");
            Assert.Contains("  71%\n  Total 7, pass OK 1, OK 5, NG 2, waiting 3\n", s[0]);
        }

        [Fact]
        public async Task CheckInspectionToTheEndAndDeleteAnother()
        {
            // Opens the first queued board, picks a defect with shortcut key 1, moves between the
            // two items and commits, then opens the next board and deletes it; the screens are
            // searched in the order these commands print them.
            var s = await Run(Connect("wait 4000", "select Inspections 0", "key Number1", "key Left", "key Right", "key Add",
                "wait 2500", "select Inspections 0", "click DeleteButton", "wait 2000"));
            Assert.Contains("  MB-100  MB100A01  S1\n  Item 1 of 2, 2 unchecked\n  R12@1\n  偏移\n", s[4]);
            Assert.Contains("  Item 2 of 2, 1 unchecked\n  C7@1\n  缺件\n  (image", s[5]);
            Assert.Contains("  Item 1 of 2, 1 unchecked\n  R12@1\n  偏移\n  缺件\n  (image", s[6]);
            Assert.Contains("  C7@1\n", s[7]);
            Assert.Contains("  Total 7, pass OK 1, OK 5, NG 2, waiting 3\n", s[9]);
            Assert.DoesNotContain("#1 ", s[9]);
            Assert.Contains("  MB-100  MB100A02  S2\n", s[10]);
            Assert.Contains("  Total 6, pass OK 1, OK 4, NG 2, waiting 2\n", s[12]);
            Assert.DoesNotContain("#2 ", s[12]);

            // The server must now hold the first board as NG, with R12 storing the picked defect
            // and C7 an empty one.
            var checkedOne = await Find(1);
            Assert.Equal(InspectionState.NG, checkedOne.State);
            // The operator recorded on the server is the host name of the machine that ran the
            // program.
            Assert.Equal(Dns.GetHostName(), checkedOne.Operator);
            var comps = checkedOne.Blocks.SelectMany(b => b.AlarmedComponents).ToDictionary(c => c.Name, c => c.Defects);
            Assert.Equal("缺件", comps["R12"]);
            Assert.True(string.IsNullOrEmpty(comps["C7"]));
            // The second board was removed from the server by DeleteButton, so the query finds
            // nothing.
            Assert.Null(await Find(2));
        }

        [Fact]
        public async Task PreferencesAreKept()
        {
            // The first run only stores preferences: station filter S2, a title, and the blink
            // switch turned off.
            await Run(Connect("settings Preferences", "type StationFilterBox S2", "type TitleBox Line 3", "click BlinkSwitch"));
            // A second run without Connect shows the kept preferences: only boards #2 and #4 from
            // station S2, with (3 − 1) / 3 ≈ 66.7 shown as 67%.
            var s = await Run("wait 3500", "settings Preferences");
            var screen = s[1];
            Assert.Contains("  Line 3\n  67%\n  Total 3, pass OK 0, OK 2, NG 1, waiting 2\n  2 waiting PCBs\n", screen);
            Assert.Contains("#2 MB-100 | MB100A02 | S2", screen);
            Assert.Contains("#4 PWR-20 | PW20A04 | S2", screen);
            Assert.DoesNotContain("#1 ", screen);
            Assert.DoesNotContain("#3 ", screen);
            Assert.Contains("popup:\n  [CloseButton] Back\n  ServerBox: [" + fixture.Host + "]\n  StationFilterBox: [S2]\n  TitleBox: [Line 3]\n"
                + "  BlinkSwitch: off\n  FillSwitch: on\n  SingleBoardSwitch: off\n", screen);
        }

        [Fact]
        public async Task SuspendedSessionIsRestored()
        {
            var s = await Run(Connect("wait 4000", "select Inspections 0"));
            Assert.Contains("  MB-100  MB100A01  S1\n", s[4]);

            // The new run opens on the board that was open when the previous run ended, and
            // BackButton returns to the queue.
            s = await Run("wait 3500", "click BackButton");
            Assert.Contains("  MB-100  MB100A01  S1\n  Item 1 of 2, 2 unchecked\n  R12@1\n", s[0]);
            Assert.Contains("  AOI Inspecting\n", s[1]);
            Assert.Contains("  #1 MB-100 | MB100A01 | S1", s[1]);
        }

        [Fact]
        public async Task BadgeShowsWaitingCountFromTheKeptServer()
        {
            // Connect alone is enough to store the server; the inspection is then deleted directly
            // on the server, so the next run's badge shows 3 of the 4 waiting boards.
            await Run(Connect());
            await SPCContext.GetCheckingService().DeleteInspectionAsync(4);
            var s = await Run("wait 1000");
            Assert.StartsWith("badge: 3\n", s[0]);
        }
    }
}
