// Stand-in for Easy Save 2 (ES2): "file?tag=name" paths under Application.persistentDataPath, one JSON file per ES2 file (tag -> value).
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;
using UnityEngine;

public static class ES2
{
	static readonly JsonSerializerOptions Options = new JsonSerializerOptions
	{
		TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { ES2Types.ES2Fields.Apply } },
		NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals,
		WriteIndented = true,
	};

	class Grid<T>
	{
		public int Width;
		public int Height;
		public T[] Items;
	}

	public static void Init() { }

	/// <summary>
	/// Values are written as indented JSON keyed by tag within one file, whereas Easy Save 2 writes
	/// its own binary format, so files from the two can't be read by each other.
	/// </summary>
	public static void Save<T>(T data, string path)
	{
		Parse(path, out string file, out string tag);
		JsonObject root = Read(file) ?? new JsonObject();
		root[tag ?? string.Empty] = JsonSerializer.SerializeToNode(data, Options);
		Directory.CreateDirectory(Path.GetDirectoryName(file));
		File.WriteAllText(file, root.ToJsonString(Options));
	}

	public static void Save2DArray<T>(T[,] data, string path)
	{
		T[] items = new T[data.Length];
		int i = 0;
		foreach (T item in data)
			items[i++] = item;
		Save(new Grid<T> { Width = data.GetLength(0), Height = data.GetLength(1), Items = items }, path);
	}

	public static T Load<T>(string path)
	{
		Parse(path, out string file, out string tag);
		JsonObject root = Read(file) ?? throw new FileNotFoundException("ES2: no file at " + path, file);
		if (!root.TryGetPropertyValue(tag ?? string.Empty, out JsonNode node))
			throw new KeyNotFoundException("ES2: no tag '" + tag + "' in " + file);
		return node == null ? default : node.Deserialize<T>(Options);
	}

	public static T[] LoadArray<T>(string path) { return Load<T[]>(path); }
	public static List<T> LoadList<T>(string path) { return Load<List<T>>(path); }
	public static HashSet<T> LoadHashSet<T>(string path) { return Load<HashSet<T>>(path); }
	public static Dictionary<TKey, TValue> LoadDictionary<TKey, TValue>(string path) { return Load<Dictionary<TKey, TValue>>(path); }

	public static T[,] Load2DArray<T>(string path)
	{
		Grid<T> grid = Load<Grid<T>>(path);
		T[,] data = new T[grid.Width, grid.Height];
		for (int i = 0; i < grid.Items.Length; i++)
			data[i / grid.Height, i % grid.Height] = grid.Items[i];
		return data;
	}

	public static bool Exists(string path)
	{
		Parse(path, out string file, out string tag);
		if (tag != null)
			return Read(file)?.ContainsKey(tag) == true;
		return File.Exists(file) || Directory.Exists(file);
	}

	public static void Delete(string path)
	{
		Parse(path, out string file, out string tag);
		if (tag != null)
		{
			JsonObject root = Read(file);
			if (root != null && root.Remove(tag))
				File.WriteAllText(file, root.ToJsonString(Options));
		}
		else if (Directory.Exists(file))
			Directory.Delete(file, true);
		else if (File.Exists(file))
			File.Delete(file);
	}

	public static string[] GetFiles(string path)
	{
		Parse(path, out string folder, out string tag);
		if (!Directory.Exists(folder))
			return new string[0];
		string[] files = Directory.GetFiles(folder);
		for (int i = 0; i < files.Length; i++)
			files[i] = Path.GetFileName(files[i]);
		Array.Sort(files, StringComparer.Ordinal);
		return files;
	}

	static void Parse(string path, out string file, out string tag)
	{
		int query = path.IndexOf('?');
		file = query < 0 ? path : path.Substring(0, query);
		tag = null;
		if (query >= 0)
			foreach (string option in path.Substring(query + 1).Split('&'))
				if (option.StartsWith("tag=", StringComparison.Ordinal) && option.Length > 4)
					tag = option.Substring(4);
		if (!Path.IsPathRooted(file))
			file = Path.Combine(Application.persistentDataPath, file);
	}

	static JsonObject Read(string file)
	{
		return File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file)) as JsonObject : null;
	}
}

namespace ES2Types
{
	// Unity's serialization rules: public and [SerializeField] instance fields, no properties.
	public static class ES2Fields
	{
		public static void Apply(JsonTypeInfo info)
		{
			if (info.Kind != JsonTypeInfoKind.Object)
				return;
			info.Properties.Clear();
			HashSet<string> names = new HashSet<string>();
			for (Type type = info.Type; type != null && type != typeof(object); type = type.BaseType)
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsNotSerialized || !(field.IsPublic || field.IsDefined(typeof(SerializeField), true)) || !names.Add(field.Name))
						continue;
					JsonPropertyInfo property = info.CreateJsonPropertyInfo(field.FieldType, field.Name);
					property.Get = field.GetValue;
					property.Set = field.SetValue;
					info.Properties.Add(property);
				}
			Type created = info.Type;
			ConstructorInfo constructor = created.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			if (!created.IsValueType && !created.IsAbstract && (constructor == null || !constructor.IsPublic))
				info.CreateObject = () => constructor != null ? constructor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(created);
		}
	}
}
