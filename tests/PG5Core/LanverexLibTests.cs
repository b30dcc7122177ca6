/*
 * Resolves a backslash-separated relative path with a parent step against a base folder and
 * compares the result with what FileInfo gives for the same file. It then checks that the relative
 * path computed back resolves to the same full path.
 */
using System.IO;
using ElveRo.PG5;
using Xunit;

namespace Tests.PG5Core
{
    public class LanverexLibTests
    {
        [Fact]
        public void GetFullPath_WindowsStyleRelativePath_ResolvesLikeFileInfo()
        {
            string baseDir = Path.Combine(Path.GetTempPath(), "pg5core-fullpath", "project");
            string file = Path.Combine(baseDir, "..", "Web", "site", "web.sln");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, "");

            string full = LanverexLib.GetFullPath(baseDir, @"..\Web\site\web.sln");

            Assert.Equal(new FileInfo(file).FullName, full);
            Assert.True(File.Exists(full));
            string relative = LanverexLib.GetRelativePath(baseDir, full);
            Assert.Equal(full, LanverexLib.GetFullPath(baseDir, relative));
        }
    }
}
