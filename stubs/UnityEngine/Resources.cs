// Stand-in of the Unity runtime: UnityEngine.Resources. A path (no extension) is looked up in three places:
// 1. prefabs: the static method marked [Prefab(path)] in a loaded assembly builds the prefab once; whatever is
//    made while it runs is a prefab asset (out of the scene, no life cycle), nested prefabs included;
// 2. text assets: a file at Resources/<path>.<any extension> beside the running program, as a TextAsset;
// 3. art: a (blank) file with an art extension, as an empty asset of its type (.png a Sprite, .mat a Material,
//    .wav an AudioClip), named after the file.
// Load<T> of a type the path does not hold, or a path that holds nothing, gives null. Loads are cached.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Resources
	{
		/// <summary>The asset type each art extension the game uses loads as (there is no Texture2D here: a .png is a
		/// Sprite).</summary>
		private static readonly Dictionary<string, Type> artTypes = new Dictionary<string, Type>
		{
			{ ".png", typeof(Sprite) },
			{ ".mat", typeof(Material) },
			{ ".wav", typeof(AudioClip) },
		};
		private static readonly Dictionary<string, MethodInfo> builders = new Dictionary<string, MethodInfo>();
		private static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		private static readonly Dictionary<string, string> fileAt = new Dictionary<string, string>();
		private static readonly Dictionary<(string, Type), Object> files = new Dictionary<(string, Type), Object>();
		private static readonly HashSet<Assembly> scanned = new HashSet<Assembly>();

		private static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static ResourceRequest LoadAsync(string path) => new ResourceRequest(Load(path));
		public static ResourceRequest LoadAsync<T>(string path) where T : Object => new ResourceRequest(Load<T>(path));

		/// <summary>Every asset of type T in the folder and its sub-folders, by path.</summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			FindBuilders();
			string folder = path.TrimEnd('/');
			IEnumerable<string> paths = builders.Keys.Where(p => folder.Length == 0 || p.StartsWith(folder + "/"));
			string directory = Path.Combine(Root, folder);
			if (Directory.Exists(directory))
			{
				paths = paths.Concat(Directory.GetFiles(directory, "*", SearchOption.AllDirectories)
					.Select(f => Path.ChangeExtension(Path.GetRelativePath(Root, f), null).Replace('\\', '/')));
			}
			return paths.Distinct().OrderBy(p => p, StringComparer.Ordinal).Select(Load<T>).Where(a => a != null).ToArray();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var entry in files.Where(e => e.Value == assetToUnload).ToArray())
				files.Remove(entry.Key);
		}

		/// <summary>Nothing to free here: done at once.</summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();

		private static Object Load(string path, Type type)
		{
			bool wantsGameObject = type.IsAssignableFrom(typeof(GameObject));
			if (wantsGameObject || typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = Prefab(path);
				if (prefab != null)
					return wantsGameObject ? prefab : prefab.GetComponent(type);
			}
			if (!fileAt.TryGetValue(path, out string file))
			{
				string directory = Path.Combine(Root, Path.GetDirectoryName(path));
				fileAt[path] = file = Directory.Exists(directory) ? Directory.GetFiles(directory).OrderBy(f => f, StringComparer.Ordinal)
					.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
			}
			if (file == null)
				return null;
			Type made = artTypes.TryGetValue(Path.GetExtension(file).ToLowerInvariant(), out Type art) ? art : typeof(TextAsset);
			if (!type.IsAssignableFrom(made))
				return null;
			if (!files.TryGetValue((file, made), out Object asset))
			{
				asset = made == typeof(TextAsset) ? new TextAsset(File.ReadAllBytes(file)) : (Object)ObjectCopier.New(made);
				asset.name = Path.GetFileNameWithoutExtension(file);
				files[(file, made)] = asset;
			}
			return asset;
		}

		/// <summary>The prefab at path, built on first use; null if no builder has that path.</summary>
		private static GameObject Prefab(string path)
		{
			if (prefabs.TryGetValue(path, out GameObject prefab))
				return prefab;
			FindBuilders();
			if (!builders.TryGetValue(path, out MethodInfo builder))
				return null;
			Scene.prefabDepth++;
			try
			{
				prefab = (GameObject)builder.Invoke(null, null);
			}
			finally
			{
				Scene.prefabDepth--;
			}
			return prefabs[path] = prefab;
		}

		/// <summary>Finds the [Prefab] builders in the assemblies loaded since the last look (the game's, "Flipper",
		/// is loaded first if it is there).</summary>
		private static void FindBuilders()
		{
			try
			{
				Assembly.Load("Flipper");
			}
			catch (IOException)
			{
			}
			foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
			{
				if (!scanned.Add(assembly) || assembly.IsDynamic || !assembly.GetReferencedAssemblies().Any(a => a.Name == "Stubs"))
					continue;
				foreach (Type type in assembly.GetTypes())
				{
					foreach (MethodInfo method in type.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
					{
						PrefabAttribute attribute = method.GetCustomAttribute<PrefabAttribute>();
						if (attribute != null)
							builders[attribute.path] = method;
					}
				}
			}
		}
	}
}
