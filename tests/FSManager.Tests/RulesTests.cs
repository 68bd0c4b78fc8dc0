/*
 * Calls the library helpers directly against a temporary folder, with no web site involved. The
 * helpers cover size totals, size formatting, name checks, zip round trips, copy, move and delete,
 * and the text helpers. xUnit creates a new instance for each test, so each one gets its own
 * freshly built tree, and Dispose deletes it afterwards.
 */
using System;
using System.IO;
using FSManager.Components;
using FSManager.Components.Utility;
using Xunit;

namespace FSManager.Tests
{
    public class RulesTests : IDisposable
    {
        /// <summary>
        /// A GUID in the folder name keeps tests apart, including tests running at the same time.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "fsm-" + Guid.NewGuid().ToString("N"));

        public RulesTests()
        {
            // The tree holds three files of 5, 3 and 2 bytes, which is 10 bytes, in the root, sub
            // and sub\deep.
            Directory.CreateDirectory(Path.Combine(dir, "sub", "deep"));
            File.WriteAllText(Path.Combine(dir, "a.txt"), "12345");
            File.WriteAllText(Path.Combine(dir, "sub", "b.txt"), "abc");
            File.WriteAllText(Path.Combine(dir, "sub", "deep", "c.txt"), "zz");
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TotalFileLengthCountsTheWholeTree()
        {
            long objects = 0, files = 0;
            // Five objects are counted: the two folders sub and deep plus the three files. The
            // root folder itself is not counted.
            Assert.Equal(10, Helper.GetTotalFileLength(dir, ref objects, ref files));
            Assert.Equal(5, objects);
            Assert.Equal(3, files);
            // The overload without counters gives the same total of 10 bytes.
            Assert.Equal(10, Helper.GetTotalFileLength(dir));
        }

        [Fact]
        public void FileLengthIsFormattedByUnit()
        {
            // Zero is written as "0 Bytes" with a space. Values below 1024 stay in Bytes, and 1536
            // is 1.5KB. A negative value keeps its sign, so -2048 is -2KB.
            Assert.Equal("0 Bytes", Format.FormatFileLength(0));
            Assert.Equal("1023Bytes", Format.FormatFileLength(1023));
            Assert.Equal("1KB", Format.FormatFileLength(1024));
            Assert.Equal("1.5KB", Format.FormatFileLength(1536));
            Assert.Equal("1MB", Format.FormatFileLength(1048576));
            Assert.Equal("1GB", Format.FormatFileLength(1073741824));
            Assert.Equal("-2KB", Format.FormatFileLength(-2048));
            // The string overload gives an empty result for a Directory with an empty size, and
            // parses the size for other types.
            Assert.Equal("", Format.FormatFileLength("Directory", ""));
            Assert.Equal("512Bytes", Format.FormatFileLength("txt", "512"));
        }

        [Fact]
        public void NamesWithPathOrWildcardCharactersAreRejected()
        {
            // Spaces and Chinese characters are allowed in names.
            Assert.True(SecurityHelper.IsValidFileName("报告 2024.txt"));
            Assert.True(SecurityHelper.IsValidDirectoryName("我的文件夹"));
            // Each of the characters \ / : * ? < > | makes a name invalid, for files and folders
            // alike.
            foreach (string bad in new[] { "a\\b", "a/b", "c:", "a*b", "a?", "<a", "a>", "a|b" })
            {
                Assert.False(SecurityHelper.IsValidFileName(bad), bad);
                Assert.False(SecurityHelper.IsValidDirectoryName(bad), bad);
            }
            // A null name returns false rather than throwing.
            Assert.False(SecurityHelper.IsValidFileName(null));
        }

        [Fact]
        public void ZipThenUnzipGivesTheSameTree()
        {
            Zip zip = new Zip();
            // ServerDir ends in a backslash, so the relative names are appended to it directly.
            zip.ServerDir = dir + "\\";
            // The argument is a list split by "|": the items to pack first, and the archive name
            // last.
            zip.ZipFile("sub|a.txt|pack.zip");
            // UnZipFile returns the folder it extracted into, and the test reads the results from
            // there.
            string outDir = zip.UnZipFile("pack.zip", Path.Combine(dir, "out"), "", "");

            Assert.Equal("12345", File.ReadAllText(Path.Combine(outDir, "a.txt")));
            Assert.Equal("abc", File.ReadAllText(Path.Combine(outDir, "sub", "b.txt")));
            Assert.Equal("zz", File.ReadAllText(Path.Combine(outDir, "sub", "deep", "c.txt")));
        }

        [Fact]
        public void CopyMoveAndDeleteWorkOnFoldersAndFiles()
        {
            // The "Directory" type copies a folder recursively, and the source stays in place.
            FSOperation.CopyFs("Directory", dir + "\\sub", dir + "\\copy");
            Assert.Equal("zz", File.ReadAllText(Path.Combine(dir, "copy", "deep", "c.txt")));
            Assert.True(File.Exists(Path.Combine(dir, "sub", "b.txt")));

            FSOperation.MoveFs("Directory", dir + "\\copy", dir + "\\moved");
            Assert.False(Directory.Exists(Path.Combine(dir, "copy")));
            Assert.Equal("abc", File.ReadAllText(Path.Combine(dir, "moved", "b.txt")));

            // A file type such as txt makes the same calls act on a single file.
            FSOperation.CopyFs("txt", dir + "\\a.txt", dir + "\\moved\\a2.txt");
            FSOperation.MoveFs("txt", dir + "\\moved\\a2.txt", dir + "\\a3.txt");
            Assert.Equal("12345", File.ReadAllText(Path.Combine(dir, "a3.txt")));
            Assert.False(File.Exists(Path.Combine(dir, "moved", "a2.txt")));

            // Deleting a Directory removes the folder along with everything in it.
            FSOperation.DeleteFs("Directory", dir + "\\moved");
            Assert.False(Directory.Exists(Path.Combine(dir, "moved")));
        }

        [Fact]
        public void MovingAFolderOntoAFullOneReplacesIt()
        {
            FSOperation.CopyFs("Directory", dir + "\\sub", dir + "\\dest");
            // dest starts as a copy of sub, holding b.txt and deep. Moving deep onto dest must
            // leave dest holding only c.txt, so the old contents are replaced rather than merged.
            FSOperation.MoveDirectory(Path.Combine(dir, "sub", "deep"), Path.Combine(dir, "dest"));
            Assert.Equal(new[] { "c.txt" }, Array.ConvertAll(Directory.GetFileSystemEntries(Path.Combine(dir, "dest")), Path.GetFileName));
        }

        [Fact]
        public void TextHelpersGiveBackWhatTheyTook()
        {
            // Each encoder paired with its decoder must give back the original text, including
            // Chinese characters and an apostrophe.
            Assert.Equal("中文 text", SecurityHelper.Decrypt(SecurityHelper.Encrypt("中文 text")));
            Assert.Equal("Ab1", SecurityHelper.AscDecode(SecurityHelper.AscEncode("Ab1")));
            Assert.Equal("it's a b", StringHelper.HtmlDecode(StringHelper.HtmlEncode("it's a b")));
            // The space and the apostrophe are always removed. The hyphen survives only when it is
            // passed as the second argument.
            Assert.Equal("ab-c", SecurityHelper.FiltrateSqlInjectionCharacters("a b'-c", "-"));
            Assert.Equal("abc", SecurityHelper.FiltrateSqlInjectionCharacters("a b'-c", ""));
            // 2147483647 is the largest Int32. One more than that fails, and so does an empty
            // string.
            Assert.True(StringHelper.TheParameterIsInt32("2147483647"));
            Assert.False(StringHelper.TheParameterIsInt32("2147483648"));
            Assert.False(StringHelper.TheParameterIsInt32(""));
            string[] digits = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9" };
            // Two random 20-digit strings are expected to differ; with 10 possible digits per
            // place, a match has a chance of one in 10^20.
            Assert.NotEqual(StringHelper.GetRandomNumStr(20, digits), StringHelper.GetRandomNumStr(20, digits));
        }
    }
}
