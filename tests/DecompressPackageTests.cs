/*
 * Drives DecompressPackage.DoDecompress the way GameStart would. BuildPackages writes archives
 * into StreamingAssets together with PackageFileInfo.txt and ResVersion.txt. StartGame sets up
 * paths and the version config, then starts the component. RunUntil runs 0.1 s frames until the
 * callback or the quit alert appears. The dictionaries mirror PackageFileInfo, so a test can
 * change one entry and call WriteIndex again to plant a fault.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using GameFrameWork;
using SharpCompress.Compressors.LZMA;
using UnityEngine;
using Xunit;

namespace Program.Tests
{
    /// <summary>
    /// The first-launch unpack as GameStart starts it, on LZMA-alone packages the tests build: each
    /// package is files laid end to end, with its PackageFileInfo and the bundled version table.
    /// </summary>
    public class DecompressPackageTests : UiScene, IDisposable
    {
        /// <summary>
        /// _files maps each guid name to the bytes expected after unpacking; _fileInfo and
        /// _packgeInfo are the index's two sections, keyed by asset path and by package file name.
        /// </summary>
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, Dictionary<string, object>> _fileInfo = new Dictionary<string, Dictionary<string, object>>();
        private readonly Dictionary<string, Dictionary<string, object>> _packgeInfo = new Dictionary<string, Dictionary<string, object>>();
        private readonly List<object[]> _progress = new List<object[]>();
        private readonly List<string> _tips = new List<string>();
        private readonly EventData _progressData;
        private readonly EventData _tipsData;

        public DecompressPackageTests()
        {
            // Bundle mode is needed for any unpack; the cached index is cleared so each test reads
            // its own PackageFileInfo.
            PredefineUtil.IS_RESOURCES = false;
            DecompressPackageFileManager.instance.data.Clear();
            _progressData = EventManager.instance.AddHandler("UPDATE_GAME_START_PROGRESS", (self, type, parms) => _progress.Add(parms));
            _tipsData = EventManager.instance.AddHandler("UPDATE_GAME_START_PROGRESS_TIPS", (self, type, parms) => _tips.Add((string)parms[0]));
            WriteResource("ResVersionTime.txt", "2024-05-01 10:30");
        }

        /// <summary>
        /// Because the class names IDisposable again, xUnit's Dispose maps to this method rather
        /// than UiScene's. It resets the AndroidFrameWorkManager singleton that tests replace with
        /// FreeSpace, then runs the base cleanup.
        /// </summary>
        public new void Dispose()
        {
            EventManager.instance.DelHandler("UPDATE_GAME_START_PROGRESS", _progressData);
            EventManager.instance.DelHandler("UPDATE_GAME_START_PROGRESS_TIPS", _tipsData);
            AndroidFrameWorkManager.instance = new AndroidFrameWorkManager();
            base.Dispose();
        }

        private static string Unpacked(string name)
        {
            return PersistentFileUtil.GetPersistentFilePath(PathData.URL_UNCOMPRESS_ASSET + "/" + name);
        }

        [Fact]
        public void FirstLaunchUnpacksEveryPackageOnceAndTheNextLaunchSkips()
        {
            BuildPackages(3);
            int calls = 0;
            DecompressPackage dp = StartGame(() => calls++);
            // The callback is not called during DoDecompress itself.
            Assert.Equal(0, calls);
            RunUntil(() => calls > 0);
            // One more frame lets the component go away, which dp == null shows through Unity's
            // equality for destroyed objects.
            EngineLoop.RunFrame(0.1f);

            Assert.Equal(1, calls);
            Assert.True(dp == null);
            foreach (KeyValuePair<string, byte[]> file in _files)
            {
                Assert.Equal(file.Value, File.ReadAllBytes(Unpacked(file.Key)));
            }
            // The decoded ABAsset.pkg_ files are gone, and the shipped version table and time are
            // copied to the unpack folder and become current.
            Assert.Empty(Directory.GetFiles(Application.persistentDataPath, "ABAsset.*"));
            Assert.Equal(File.ReadAllText(Application.dataPath + "/Resources/ResVersion.txt"), File.ReadAllText(Unpacked(GameVersion.VERSION_NAME)));
            Assert.Equal("2024-05-01 10:30", File.ReadAllText(Unpacked(GameVersion.VERSION_TIME_NAME)));
            Assert.Equal("2024-05-01 10:30", GameVersion.instance.curVersionTime);
            Assert.Equal("g11.assetbundles", GameVersion.instance.GetCurResVO("Assets/ResourcesData/p1/f1.prefab").guidName);
            // A progress event with first value 6 reaches 1, and one with 7 passes 0.5.
            Assert.Contains(_progress, p => (int)p[0] == 6 && Convert.ToSingle(p[1]) == 1f);
            Assert.Contains(_progress, p => (int)p[0] == 7 && Convert.ToSingle(p[1]) > 0.5f);
            Assert.Contains(Text("loading2"), _tips);

            // The unpacked files and version are present now, so a second start calls back during
            // the call.
            StartGame(() => calls++);
            Assert.Equal(2, calls);
        }

        [Fact]
        public void CallsBackAtOnceInResourcesModeOrWithoutAPackageIndex()
        {
            int calls = 0;
            PredefineUtil.IS_RESOURCES = true;
            // With IS_RESOURCES false but no PackageFileInfo, since nothing was built here, the
            // callback still comes at once.
            StartGame(() => calls++);
            Assert.Equal(1, calls);

            PredefineUtil.IS_RESOURCES = false;
            StartGame(() => calls++);
            Assert.Equal(2, calls);
        }

        [Fact]
        public void DelAllCopyFileDeletesTheDecodedPackages()
        {
            // Any ABAsset.pkg_ file is removed, whatever its number; no package index exists in
            // this test.
            File.WriteAllText(Application.persistentDataPath + "/ABAsset.pkg_0", "0");
            File.WriteAllText(Application.persistentDataPath + "/ABAsset.pkg_99", "99");
            DecompressPackage.DelAllCopyFile();
            Assert.Empty(Directory.GetFiles(Application.persistentDataPath));
        }

        [Fact]
        public void ThePackageIndexAnswersFromPackageFileInfo()
        {
            BuildPackages(2);
            DecompressPackageFileManager index = DecompressPackageFileManager.instance;
            index.InitFileInfo();

            // With two packages built, index 1 exists and anything past it gives null or an empty
            // list. The pkglzma_ entries form the streaming list, the pkg_ entries form the
            // rebuild list, and GetPackageRecompressInfos looks the latter up by index.
            Assert.Equal(_packgeInfo["ABAsset.pkg_1"]["length"], index.GetPackageInfo("ABAsset.pkg_1").length);
            Assert.Null(index.GetPackageInfo("ABAsset.pkg_2"));
            Assert.Equal(new[] { "ABAsset.pkglzma_0", "ABAsset.pkglzma_1" }, index.GetPackageStreamingList().ConvertAll(info => info.fileName).OrderBy(name => name));
            Assert.Equal(new[] { "ABAsset.pkg_0", "ABAsset.pkg_1" }, index.GetPackageRecompressList().ConvertAll(info => info.fileName).OrderBy(name => name));
            Assert.Equal("ABAsset.pkg_1", index.GetPackageRecompressInfos(1).fileName);
            Assert.Null(index.GetPackageRecompressInfos(2));
            List<DecompressPackageFileInfo> files = index.GetFileInfoByParentFile("ABAsset.pkg_1");
            Assert.Equal(new[] { "Assets/ResourcesData/p1/f0.prefab", "Assets/ResourcesData/p1/f1.prefab" }, files.ConvertAll(info => info.fileName));
            // Files are 2000 and 5000 bytes, so in pkg_1 they start at 0 and 2000, in a package
            // 7000 long.
            Assert.Equal(new long[] { 0, 2000 }, files.ConvertAll(info => info.startIndex));
            Assert.Empty(index.GetFileInfoByParentFile("ABAsset.pkg_2"));
        }

        [Fact]
        public void OneWorkerBelow600MBSaysItMayTakeAWhile()
        {
            // With 300L << 20 bytes, 300 MB, free, the start tip joins loading2 and loading12 with
            // a comma.
            AndroidFrameWorkManager.instance = new FreeSpace(300L << 20);
            BuildPackages(1);
            int calls = 0;
            StartGame(() => calls++);
            RunUntil(() => calls > 0);
            Assert.Contains(Text("loading2") + "," + Text("loading12"), _tips);
        }

        /// <summary>
        /// Each fault ends at the quit alert without the callback: too little space before the copy,
        /// a copy of the wrong length, a cut archive, a file that does not start where the last one
        /// ended, a file that runs past its package's end.
        /// </summary>
        [Theory]
        [InlineData("space", "loading4")]
        [InlineData("copy", "loading6")]
        [InlineData("decode", "loading7")]
        [InlineData("position", "loading8")]
        [InlineData("split", "loading8")]
        public void EachFaultEndsAtTheQuitAlert(string fault, string text)
        {
            BuildPackages(1);
            // Faults are planted in the index before WriteIndex; the archive entry of package 0 is
            // pkglzma_0.
            Dictionary<string, object> archive = _packgeInfo["ABAsset.pkglzma_0"];
            if (fault == "space")
            {
                // 249L << 20 is 249 MB, one short of the 250 MB the alert names.
                AndroidFrameWorkManager.instance = new FreeSpace(249L << 20);
            }
            else if (fault == "copy")
            {
                // The recorded length is one byte more than the real archive, so the length check
                // after copying fails.
                archive["length"] = (long)archive["length"] + 1;
            }
            else if (fault == "decode")
            {
                string path = Application.streamingAssetsPath + "/ABAsset.pkglzma_0";
                // Half the archive is kept and its recorded length set to match, so the copy
                // passes and only the LZMA decode fails.
                byte[] cut = File.ReadAllBytes(path)[..((int)(long)archive["length"] / 2)];
                File.WriteAllBytes(path, cut);
                archive["length"] = (long)cut.Length;
            }
            else
            {
                // f1 of p0 starts at 2000 and is 5000 long in a 7000-byte package. So startIndex
                // 2001 leaves a gap after f0, and length 5001 ends at 7001, past the package end.
                // Convert.ToInt64 is needed because startIndex is stored as a long but length as
                // an int.
                Dictionary<string, object> last = _fileInfo["Assets/ResourcesData/p0/f1.prefab"];
                string key = fault == "position" ? "startIndex" : "length";
                last[key] = Convert.ToInt64(last[key]) + 1;
            }
            WriteIndex();
            int calls = 0;
            StartGame(() => calls++);
            RunUntil(() => Alert() != null);

            // The alert fills [&0&] with 250MB.
            Assert.Equal(Text(text).Replace("[&0&]", "250MB"), Alert().TxtContent.text);
            Assert.Equal(Text("loading5"), Alert().ButtonLabel.text);
            Assert.Equal(0, calls);
            // Clicking the single button quits the engine loop.
            UICamera.Notify(Alert().Btn.gameObject, "OnClick", null);
            Assert.True(EngineLoop.hasQuit);
        }

        private static string Text(string key)
        {
            return XLocalizationManager.instance.GetResourcesLanguage(key);
        }

        private static GameAlert Alert()
        {
            return WinsManager.instance.GetWin("UI/Alert/GameAlert.prefab") as GameAlert;
        }

        /// <summary>Builds packages of two files each into StreamingAssets, with their index and version table.</summary>
        private void BuildPackages(int count)
        {
            List<object> abList = new List<object>();
            // Seeded with count, so the same count builds the same bytes.
            System.Random random = new System.Random(count);
            Directory.CreateDirectory(Application.streamingAssetsPath);
            for (int p = 0; p < count; p++)
            {
                MemoryStream package = new MemoryStream();
                for (int f = 0; f < 2; f++)
                {
                    string path = "Assets/ResourcesData/p" + p + "/f" + f + ".prefab";
                    string guid = "g" + p + f + ".assetbundles";
                    byte[] bytes = new byte[2000 + 3000 * f];
                    random.NextBytes(bytes);
                    // startIndex is the package length before the write, so the files lie end to
                    // end; length is stored as an int.
                    _fileInfo[path] = new Dictionary<string, object> { { "startIndex", package.Length }, { "length", bytes.Length }, { "md5", "" }, { "parentName", "ABAsset.pkg_" + p } };
                    abList.Add(new Dictionary<string, object> { { "pathName", path }, { "guidName", guid } });
                    package.Write(bytes);
                    _files[guid] = bytes;
                }
                MemoryStream archive = new MemoryStream();
                // The archive follows the LZMA-alone layout: the encoder's properties, then the
                // unpacked length as BitConverter's 8 bytes, then the compressed data, which
                // disposing the encoder completes.
                using (LzmaStream encoder = new LzmaStream(new LzmaEncoderProperties(), false, archive))
                {
                    archive.Write(encoder.Properties);
                    archive.Write(BitConverter.GetBytes(package.Length));
                    encoder.Write(package.ToArray());
                }
                File.WriteAllBytes(Application.streamingAssetsPath + "/ABAsset.pkglzma_" + p, archive.ToArray());
                // Each package is listed twice under the same index: once as the shipped archive
                // and once as the decoded pkg_ file with its unpacked length.
                AddPackage("ABAsset.pkglzma_" + p, archive.ToArray().Length, p);
                AddPackage("ABAsset.pkg_" + p, package.Length, p);
            }
            // The version table lists each file's guid, the name the unpack writes it under;
            // notABList is empty.
            WriteResource("ResVersion.txt", JsonSerializer.Serialize(new { abList = abList, notABList = new object[0] }));
            WriteIndex();
        }

        private void AddPackage(string fileName, long length, int index)
        {
            _packgeInfo[fileName] = new Dictionary<string, object> { { "length", length }, { "md5", "" }, { "fileName", fileName }, { "index", index } };
        }

        private void WriteIndex()
        {
            WriteResource("PackageFileInfo.txt", JsonSerializer.Serialize(new { fileInfo = _fileInfo, packgeInfo = _packgeInfo }));
            // Clearing the cached index makes the next InitFileInfo or start read the file just
            // written.
            DecompressPackageFileManager.instance.data.Clear();
        }

        /// <summary>GameStart's steps: the folders and version tables at Awake, then OnLoadManifest.</summary>
        private static DecompressPackage StartGame(Action callBack)
        {
            StreamingFileUtil.InitStreamPath();
            PersistentFileUtil.InitPersistentPath();
            PathData.Init();
            // Runs before every start, so the second start in the first test sees the installed
            // copy.
            GameVersion.instance.InitGameVersionConfig(false);
            GameObject decompress = new GameObject();
            DecompressPackage dp = decompress.AddComponent<DecompressPackage>();
            dp.name = "DecompressPackage";
            dp.DoDecompress(callBack);
            return dp;
        }

        private class FreeSpace : AndroidFrameWorkManager
        {
            private readonly long _bytes;

            public FreeSpace(long bytes)
            {
                _bytes = bytes;
            }

            /// <summary>
            /// Stands in for the device's free storage so a test can set it.
            /// </summary>
            public override long getSDAvailableSize()
            {
                return _bytes;
            }
        }

        private static void RunUntil(Func<bool> done)
        {
            // Each step is one 0.1 s engine frame.
            RunUntil(done, () => EngineLoop.RunFrame(0.1f));
        }
    }
}
