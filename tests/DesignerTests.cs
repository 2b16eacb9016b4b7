/*
 * Tests the undo/redo manager, the recent-files list, the settings storage, reading the latest
 * version from an updates folder, and loading the embedded standard profiles. Each test instance
 * gets its own temporary folder, which is deleted with all its contents on Dispose.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PriceChecker.Designer.Profiles;
using PriceChecker.Designer.RecentFiles;
using PriceChecker.Designer.Settings;
using PriceChecker.Designer.UndoRedo;
using PriceChecker.Designer.Update;
using Shell.Exchange.Online.InfoKey.DeviceProfile;
using Shell.Infrastructure;
using Xunit;

namespace PriceChecker.Designer.Tests
{
    public class DesignerTests : IDisposable
    {
        private readonly string _folder = Directory.CreateTempSubdirectory().FullName;

        public void Dispose() => Directory.Delete(_folder, true);

        [Fact]
        public void NestedAddIsPartOfTheOuterStep()
        {
            var undoRedo = new UndoRedoManager();
            var y = 0;
            // setY returns an action that adds a step setting y and runs it. When that action
            // serves as the redo or undo of an outer step, it runs while the manager is running,
            // so the inner step is not recorded.
            Action setY(int v) => () => undoRedo.Add(new UndoRedoCommand(() => y = v, () => y = -v), true);
            // Each outer Add records one step. Its redo adds an inner step that sets y, here to 1
            // and on the next line to 2.
            undoRedo.Add(new UndoRedoCommand(setY(1), setY(0)), true);
            undoRedo.Add(new UndoRedoCommand(setY(2), setY(1)), true);
            Assert.Equal(2, y);
            Assert.True(undoRedo.CanUndo.Value);

            // Undoing the second step runs setY(1). The inner step sets y to 1 and is not
            // recorded, so only the outer step moves to the redo stack.
            undoRedo.Undo();
            Assert.Equal(1, y);
            Assert.True(undoRedo.CanRedo.Value);
            undoRedo.Redo();
            Assert.Equal(2, y);
            undoRedo.Undo();
            // The second undo runs setY(0) from the first step, giving 0. The inner undo lambdas,
            // which would set -v, never run.
            undoRedo.Undo();
            Assert.Equal(0, y);
            Assert.False(undoRedo.CanUndo.Value);

            // With execute false, the step is recorded without running, so y stays 0. Adding also
            // empties the redo stack of the two undone steps.
            undoRedo.Add(new UndoRedoCommand(() => y = 5, () => y = 0), false);
            Assert.Equal(0, y);
            Assert.False(undoRedo.CanRedo.Value);
            // Clear empties the one recorded step.
            undoRedo.Clear();
            Assert.False(undoRedo.CanUndo.Value);
        }

        [Fact]
        public void RecentFilesKeepTenNewestWithoutDuplicates()
        {
            var file = Path.Combine(_folder, "recent.txt");
            // With no file yet, the list is empty.
            Assert.Empty(new RecentFilesManager(file).Get());
            // Twelve adds put p0 through p11 in the file. The cap of ten keeps p11 down to p2, so
            // p0 and p1 drop out.
            for (var i = 0; i < 12; i++)
                new RecentFilesManager(file).Add($"C:\\p{i}.xml");
            // The old p5 entry is matched ignoring case and removed, and the new spelling goes to
            // the front. The list stays at ten: P5, p11, p10, then p9 down to p2 without p5.
            new RecentFilesManager(file).Add("c:\\P5.XML");

            var files = new RecentFilesManager(file).Get();
            Assert.Equal(10, files.Count);
            Assert.Equal(new[] { "c:\\P5.XML", "C:\\p11.xml", "C:\\p10.xml" }, files.Take(3));
            Assert.DoesNotContain("C:\\p5.xml", files);
            Assert.DoesNotContain("C:\\p1.xml", files);
        }

        [Fact]
        public void SettingsDefaultAndReadBack()
        {
            var file = Path.Combine(_folder, "settings.xml");
            var manager = new AppSettingsManager(file);
            // With no file, the defaults apply, with the startup check on.
            Assert.True(manager.Settings.CheckUpdatesOnStartup);
            manager.Settings.CheckUpdatesOnStartup = false;
            manager.Settings.UpdatesUrl = "https://example.test/updates";
            manager.Save();

            // A fresh manager reads back the file that Save wrote.
            var read = new AppSettingsManager(file).Settings;
            Assert.False(read.CheckUpdatesOnStartup);
            Assert.Equal("https://example.test/updates", read.UpdatesUrl);
        }

        [Fact]
        public async Task LatestVersionIsReadFromTheUpdatesFolder()
        {
            // The trailing newline is trimmed by the service.
            File.WriteAllText(Path.Combine(_folder, "version.txt"), "1.2.3.4\n");
            // A plain path with a trailing slash and a file URI both resolve to the same
            // version.txt.
            Assert.Equal(new Version(1, 2, 3, 4), await new UpdateService().GetLatestVersion(_folder + "/"));
            Assert.Equal(new Version(1, 2, 3, 4), await new UpdateService().GetLatestVersion(new Uri(_folder).AbsoluteUri));
            // A folder without version.txt fails the read, and any exception type passes the test.
            await Assert.ThrowsAnyAsync<Exception>(() => new UpdateService().GetLatestVersion(Path.Combine(_folder, "missing")));
        }

        [Theory]
        [InlineData("Norsazo800x600.xml")]
        [InlineData("StandardRU800x600.xml")]
        [InlineData("StandardNoSumRU800x600.xml")]
        [InlineData("StandardKZ800x600.xml")]
        [InlineData("StandardTM800x600.xml")]
        public void TemplateLoads(string name)
        {
            // Each profile is read from a resource embedded in the namespace of DefaultProfiles,
            // under the name given in InlineData.
            var profile = XmlSerializationHelper.XmlDeserialize<Profile>(ResourceHelper.GetResource(typeof(DefaultProfiles), name));
            Assert.Equal(2, profile.Forms.Count);
            foreach (var control in profile.Forms.SelectMany(x => x.Controls))
            {
                // These calls check that every size and location parses, since a value that is not
                // a number throws.
                control.GetSize();
                control.GetLocation();
            }
            // Only the profiles without NoSum in their name have a control bound to Sum on the
            // second form.
            Assert.Equal(!name.Contains("NoSum"), profile.Forms[1].Controls.Any(x => x.Binding == "Sum"));
        }
    }
}
