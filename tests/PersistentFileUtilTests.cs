/*
 * Checks PersistentFileUtil against the files it leaves under Root, which is the persistent data
 * path joined with PERSISTENT_ASSETS_PATH. It covers directory setup, text and byte writes, reads
 * by relative or full path, MD5, partial writes and deletes. It also covers the null and false
 * results for missing or empty input.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using GameFrameWork;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    public class PersistentFileUtilTests : EngineState
    {
        private static string Root
        {
            get { return Application.persistentDataPath + "/" + PersistentFileUtil.PERSISTENT_ASSETS_PATH; }
        }

        [Fact]
        public void WritesReadsHashesAndDeletesUnderThePersistentRoot()
        {
            PersistentFileUtil.InitDirectory();
            Assert.True(Directory.Exists(Root + "Dynamic/"));
            Assert.True(Directory.Exists(Root + "Text/"));
            Assert.True(Directory.Exists(Root + "ini/"));

            PersistentFileUtil.WriteFile("Text/a.txt", "hello");
            Assert.Equal("hello", File.ReadAllText(Root + "Text/a.txt"));
            Assert.True(PersistentFileUtil.IsExistFile("Text/a.txt"));
            Assert.Equal("hello", PersistentFileUtil.ReadFile("Text/a.txt"));
            // ReadFile takes the full path as well as the relative one.
            Assert.Equal("hello", PersistentFileUtil.ReadFile(Root + "Text/a.txt"));
            Assert.Equal(Encoding.UTF8.GetBytes("hello"), PersistentFileUtil.ReadFileByte("Text/a.txt"));
            // The expected MD5 is BitConverter.ToString of the hash: uppercase hex pairs joined by
            // dashes.
            Assert.Equal(BitConverter.ToString(MD5.HashData(Encoding.UTF8.GetBytes("hello"))), PersistentFileUtil.GetFileMD5(Root + "Text/a.txt"));

            // Offset 2 and count 3 of '0123456789' write '234', and the file then holds only those
            // bytes.
            PersistentFileUtil.WriteFileStream("Text/a.txt", Encoding.UTF8.GetBytes("0123456789"), 2, 3);
            Assert.Equal("234", PersistentFileUtil.ReadFile("Text/a.txt"));

            PersistentFileUtil.DeleteFile("Text/a.txt");
            Assert.False(PersistentFileUtil.IsExistFile("Text/a.txt"));
            PersistentFileUtil.WriteFile("Dynamic/b.bytes", new byte[] { 1, 2 });
            // DeleteFile also takes a folder name and removes the folder with its contents.
            PersistentFileUtil.DeleteFile("Dynamic");
            Assert.False(Directory.Exists(Root + "Dynamic"));
        }

        [Fact]
        public void PathsAndFailuresFollowTheirRules()
        {
            Assert.Equal(Root + "Text/a.txt", PersistentFileUtil.GetPersistentFilePath("Text/a.txt"));
            Assert.Equal("file://" + Root + "x", PersistentFileUtil.GetPersistentWWWFilePath("x"));
            Assert.Null(PersistentFileUtil.GetPersistentFilePath(null));
            Assert.Null(PersistentFileUtil.ReadFile("missing.txt"));
            Assert.Null(PersistentFileUtil.GetFileMD5(Root + "missing.txt"));
            Assert.False(PersistentFileUtil.IsExistFile(""));

            string outside = Path.Combine(root, "outside.txt");
            // Given this path, WriteFile writes there, as the read-back below expects.
            PersistentFileUtil.WriteFile(outside, "kept");
            Assert.Equal("kept", File.ReadAllText(outside));

            // A leading three-byte UTF-8 BOM is stripped, while a two-byte array shorter than the
            // mark comes back unchanged.
            Assert.Equal(new byte[] { 65 }, PersistentFileUtil.CleanUTF8Bom(new byte[] { 0xEF, 0xBB, 0xBF, 65 }));
            Assert.Equal(new byte[] { 0xEF, 0xBB }, PersistentFileUtil.CleanUTF8Bom(new byte[] { 0xEF, 0xBB }));
        }
    }
}
