// Stand-in for the Unity engine's asset bundles (UnityEngine.AssetBundle, AssetBundleManifest,
// AsyncOperation, AssetBundleCreateRequest, AssetBundleRequest, Caching). A bundle is a zip file whose
// entries are its assets, read as Resources reads files: a text entry gives a TextAsset, a ".prefab"
// entry a GameObject template. The manifest bundle holds one entry named "AssetBundleManifest": a text
// with a line "bundle: dependency dependency ..." for each bundle that depends on others directly.
// A file loads once until its bundle is unloaded; an asynchronous operation is done on a later frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    /// <summary>Work started in one frame and done on a later one.</summary>
    public class AsyncOperation
    {
        private readonly int _frame = Time.frameCount;

        public bool isDone
        {
            get { return Time.frameCount > _frame; }
        }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }
    }

    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle result;

        public AssetBundle assetBundle
        {
            get { return result; }
        }
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        internal Object[] result;

        public Object asset
        {
            get { return result.Length > 0 ? result[0] : null; }
        }

        public Object[] allAssets
        {
            get { return result; }
        }
    }

    public class AssetBundle : Object
    {
        private const string MANIFEST_ENTRY = "AssetBundleManifest";
        private static readonly Dictionary<string, AssetBundle> _loaded = new Dictionary<string, AssetBundle>();
        private readonly string _file;
        private readonly Dictionary<string, byte[]> _entries = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        private AssetBundle(string file)
        {
            _file = file;
            name = Path.GetFileName(file);
            using (ZipArchive zip = ZipFile.OpenRead(file))
            {
                foreach (ZipArchiveEntry entry in zip.Entries)
                {
                    using (Stream input = entry.Open())
                    using (MemoryStream bytes = new MemoryStream())
                    {
                        input.CopyTo(bytes);
                        _entries[entry.FullName] = bytes.ToArray();
                    }
                }
            }
        }

        /// <summary>Null for a missing file or one whose bundle is loaded and not unloaded yet.</summary>
        public static AssetBundle LoadFromFile(string path)
        {
            string file = Path.GetFullPath(path);
            if (!File.Exists(file) || _loaded.ContainsKey(file))
            {
                return null;
            }
            AssetBundle bundle = new AssetBundle(file);
            _loaded[file] = bundle;
            return bundle;
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            return new AssetBundleCreateRequest { result = LoadFromFile(path) };
        }

        /// <summary>The asset named by its full path in the bundle or by its file name, with or without extension, in any case.</summary>
        public Object LoadAsset(string name)
        {
            foreach (string entry in _entries.Keys)
            {
                if (string.Equals(entry, name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileName(entry), name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileNameWithoutExtension(entry), name, StringComparison.OrdinalIgnoreCase))
                {
                    return Asset(entry);
                }
            }
            return null;
        }

        public Object[] LoadAllAssets()
        {
            List<Object> assets = new List<Object>();
            foreach (string entry in _entries.Keys)
            {
                Object asset = Asset(entry);
                if (asset != null)
                {
                    assets.Add(asset);
                }
            }
            return assets.ToArray();
        }

        public AssetBundleRequest LoadAssetAsync(string name)
        {
            Object asset = LoadAsset(name);
            return new AssetBundleRequest { result = asset == null ? new Object[0] : new[] { asset } };
        }

        public AssetBundleRequest LoadAllAssetsAsync()
        {
            return new AssetBundleRequest { result = LoadAllAssets() };
        }

        /// <summary>Frees the file for the next load; true also destroys the assets loaded from it.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            _loaded.Remove(_file);
            if (unloadAllLoadedObjects)
            {
                foreach (Object asset in _assets.Values)
                {
                    if (asset != null)
                    {
                        DestroyImmediate(asset);
                    }
                }
            }
            DestroyImmediate(this);
        }

        /// <summary>Each entry becomes its asset once; later loads give the same object.</summary>
        private Object Asset(string entry)
        {
            if (!_assets.TryGetValue(entry, out Object asset))
            {
                asset = Path.GetFileNameWithoutExtension(entry) == MANIFEST_ENTRY
                    ? new AssetBundleManifest(Encoding.UTF8.GetString(_entries[entry]))
                    : Resources.ReadAsset(entry, _entries[entry]);
                _assets[entry] = asset;
            }
            return asset;
        }
    }

    public class AssetBundleManifest : Object
    {
        private readonly Dictionary<string, string[]> _dependencies = new Dictionary<string, string[]>();

        internal AssetBundleManifest(string text)
        {
            foreach (string line in text.Split('\n'))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                {
                    _dependencies[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                }
            }
        }

        /// <summary>Every bundle the named one needs, directly or through others: a new array each call, empty for an unknown name.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            List<string> all = new List<string>();
            Collect(assetBundleName, all);
            return all.ToArray();
        }

        private void Collect(string bundle, List<string> all)
        {
            if (!_dependencies.TryGetValue(bundle, out string[] direct))
            {
                return;
            }
            foreach (string dependency in direct)
            {
                if (!all.Contains(dependency))
                {
                    all.Add(dependency);
                    Collect(dependency, all);
                }
            }
        }
    }

    public static class Caching
    {
        /// <summary>Bundles here load from files and never from a download cache, so there is nothing to delete.</summary>
        public static bool CleanCache()
        {
            return true;
        }
    }
}
