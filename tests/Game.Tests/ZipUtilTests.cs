using System.IO;
using Xunit;

namespace Game.Tests
{
    // J6: the downloaded game package is unpacked through ZipUtil (the device's zipper).
    public class ZipUtilTests
    {
        public ZipUtilTests()
        {
            EngineReset.Clean();
        }

        [Fact]
        public void ZipThenUnzipGivesBackTheFiles()
        {
            string dir = Directory.CreateTempSubdirectory().FullName;
            string file = Path.Combine(dir, "a.txt");
            File.WriteAllText(file, "bundle");
            string zip = Path.Combine(dir, "p.zip");
            ZipUtil.Zip(zip, file);
            ZipUtil.Unzip(zip, Path.Combine(dir, "out"));
            Assert.Equal("bundle", File.ReadAllText(Path.Combine(dir, "out", "a.txt")));
        }
    }
}
