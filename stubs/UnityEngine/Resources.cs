// Stand-in for the engine's API: text assets read from the game's Resources folder.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal string m_Text;
		public string text { get { return m_Text; } }
	}

	public static class Resources
	{
		/// <summary>The build copies src/Resources next to the program.</summary>
		static readonly string root = Path.Combine(System.AppContext.BaseDirectory, "Resources");

		public static Object[] LoadAll(string path)
		{
			var assets = new List<Object>();
			string dir = Path.Combine(root, path);
			if (Directory.Exists(dir))
			{
				var files = Directory.GetFiles(dir, "*.txt");
				System.Array.Sort(files, System.StringComparer.Ordinal);
				foreach (string file in files) assets.Add(Read(file));
			}
			return assets.ToArray();
		}

		public static Object Load(string path)
		{
			string file = Path.Combine(root, path + ".txt");
			return File.Exists(file) ? Read(file) : null;
		}

		static TextAsset Read(string file)
		{
			return new TextAsset { m_Name = Path.GetFileNameWithoutExtension(file), m_Text = File.ReadAllText(file) };
		}
	}
}
