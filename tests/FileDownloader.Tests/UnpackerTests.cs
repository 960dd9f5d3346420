/*
 * Builds a small zip in a temp folder and checks the Unpacker on it. The zip holds a directory
 * entry, 300,000 seeded random bytes and a short readme. Tests cover the size check (on a good and
 * on a damaged archive), full extraction with its events, a cancel during progress, an entry path
 * that leaves the target, and clearing the target folder. Each test instance has its own folder,
 * which Dispose deletes.
 */
using System;
using System.IO;
using System.Threading;
using FileDownloader.Constants;
using FileDownloader.Unpack;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

namespace FileDownloader.Tests
{
    public class UnpackerTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "unpack-" + Guid.NewGuid().ToString("N"));
        private readonly byte[] part = new byte[300000];
        private readonly byte[] readme = System.Text.Encoding.ASCII.GetBytes("read me");

        public UnpackerTests()
        {
            Directory.CreateDirectory(Path.Combine(folder, "target"));
            // Seed 1 makes the bytes the same on every run.
            new Random(1).NextBytes(part);
            using (var zip = new ZipOutputStream(File.Create(ZipPath)))
            {
                zip.PutNextEntry(new ZipEntry("maps/"));
                zip.PutNextEntry(new ZipEntry("maps/part.bin"));
                zip.Write(part, 0, part.Length);
                zip.PutNextEntry(new ZipEntry("readme.txt"));
                zip.Write(readme, 0, readme.Length);
            }
        }

        private string ZipPath
        {
            get { return Path.Combine(folder, "package.zip"); }
        }

        private string Target
        {
            // The trailing separator is part of the target path handed to Unpacker.
            get { return Path.Combine(folder, "target") + Path.DirectorySeparatorChar; }
        }

        [Fact]
        public void CheckZipFileSumsTheFilesSizesAndFlagsADamagedZip()
        {
            var unpacker = Unpacker.CheckZipFile(new Unpacker(ZipPath, null));
            // The two files' sizes add up to 300,007. The directory entry adds nothing.
            Assert.Equal(part.Length + readme.Length, unpacker.TotalSize);
            Assert.Equal(part.Length + readme.Length, unpacker.CalculatedUnpackedSize);
            Assert.True(string.IsNullOrEmpty(unpacker.ErrorMessage));

            var bytes = File.ReadAllBytes(ZipPath);
            // Only the first 40 and last 200 bytes are kept, and everything between is
            // overwritten.
            for (int i = 40; i < bytes.Length - 200; i++)
                bytes[i] = 0x5a;
            File.WriteAllBytes(ZipPath, bytes);
            var damaged = Unpacker.CheckZipFile(new Unpacker(ZipPath, null));
            // A damaged zip yields a total size of 0 and an error message instead of an exception.
            Assert.Equal(0, damaged.TotalSize);
            Assert.False(string.IsNullOrEmpty(damaged.ErrorMessage));
        }

        [Fact]
        public void UnpackExtractsEveryEntryAndCompletes()
        {
            IUnpacker unpacker = Unpacker.CheckZipFile(new Unpacker(ZipPath, Target));
            int progress = 0;
            bool completed = false;
            unpacker.UnpackProgressChanged += (sender, e) => progress++;
            unpacker.UnpackCompleted += (sender, e) => completed = e.Error == null;
            unpacker.Unpack();

            Assert.Equal(UnpackStatus.Completed, unpacker.Status);
            Assert.True(completed);
            // Two progress events for two file entries. The directory entry raises none.
            Assert.Equal(2, progress);
            Assert.Equal(part, File.ReadAllBytes(Path.Combine(Target, "maps", "part.bin")));
            Assert.Equal(readme, File.ReadAllBytes(Path.Combine(Target, "readme.txt")));
        }

        [Fact]
        public void UnpackStopsAtACancelAndWritesNothingOutsideTheTarget()
        {
            IUnpacker unpacker = new Unpacker(ZipPath, Target);
            Exception error = null;
            // Cancels on the first progress event. part.bin, the first file, is on disk, and
            // readme.txt never is.
            unpacker.UnpackProgressChanged += (sender, e) => unpacker.Cancel(true);
            unpacker.UnpackCompleted += (sender, e) => error = e.Error;
            unpacker.Unpack();

            Assert.Equal(UnpackStatus.Canceled, unpacker.Status);
            Assert.NotNull(error);
            Assert.True(File.Exists(Path.Combine(Target, "maps", "part.bin")));
            Assert.False(File.Exists(Path.Combine(Target, "readme.txt")));

            using (var zip = new ZipOutputStream(File.Create(ZipPath)))
            {
                // This entry's path leads out of the target. Nothing may appear in the parent
                // folder, while the following readme is still extracted.
                zip.PutNextEntry(new ZipEntry("../outside.txt"));
                zip.Write(readme, 0, readme.Length);
                zip.PutNextEntry(new ZipEntry("readme.txt"));
                zip.Write(readme, 0, readme.Length);
            }
            // Unpacks without CheckZipFile first.
            new Unpacker(ZipPath, Target).Unpack();
            Assert.False(File.Exists(Path.Combine(folder, "outside.txt")));
            Assert.Equal(readme, File.ReadAllBytes(Path.Combine(Target, "readme.txt")));
        }

        [Fact]
        public void ClearTargetEmptiesTheTarget()
        {
            Directory.CreateDirectory(Path.Combine(Target, "old"));
            File.WriteAllText(Path.Combine(Target, "old", "file.txt"), "old");
            var unpacker = new Unpacker(ZipPath, Target);
            unpacker.ClearTarget();
            // Polls every 50 ms, up to 5 s, for the status to return to Initialized, which shows
            // the clearing has finished.
            for (int i = 0; i < 100 && unpacker.Status != UnpackStatus.Initialized; i++)
                Thread.Sleep(50);

            Assert.Equal(UnpackStatus.Initialized, unpacker.Status);
            Assert.False(Directory.Exists(Path.Combine(Target, "old")));
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }
    }
}
