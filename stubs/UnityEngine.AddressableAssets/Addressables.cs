// Stand-in for UnityEngine.AddressableAssets.Addressables: loading by key gives the asset of the data file at that key under
// Resources (<key>.json) if there is one, else a blank placeholder asset named after the key.
using System;
using System.Collections.Generic;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.AddressableAssets
{
    // The same placeholder comes back for the same key and type until it is released.
    public static class Addressables
    {
        private static readonly Dictionary<(Type, string), Object> loaded = new Dictionary<(Type, string), Object>();

        public static AsyncOperationHandle<TObject> LoadAssetAsync<TObject>(object key)
        {
            string name = key?.ToString() ?? string.Empty;
            if (!loaded.TryGetValue((typeof(TObject), name), out Object asset) || asset == null)
            {
                asset = System.IO.File.Exists(System.IO.Path.Combine(SceneData.ResourcesRoot, name + ".json"))
                    ? Resources.Load(name, typeof(TObject))
                    : (Object)Activator.CreateInstance(typeof(TObject), true);
                asset.name = System.IO.Path.GetFileNameWithoutExtension(name);
                loaded[(typeof(TObject), name)] = asset;
            }
            return new AsyncOperationHandle<TObject>((TObject)(object)asset, AsyncOperationStatus.Succeeded);
        }

        public static void Release<TObject>(AsyncOperationHandle<TObject> handle)
        {
            foreach (KeyValuePair<(Type, string), Object> entry in new List<KeyValuePair<(Type, string), Object>>(loaded))
            {
                if (ReferenceEquals(entry.Value, handle.Result))
                {
                    loaded.Remove(entry.Key);
                }
            }
        }
    }
}
