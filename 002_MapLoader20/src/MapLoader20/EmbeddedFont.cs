/*
 * Loads every .ttf manifest resource of the running assembly into a private font collection and
 * hooks TextAppearance.FindFontFamily so that family names resolve to those fonts. LoadFonts has
 * to run before styles look fonts up.
 */
using System;
using System.IO;
using System.Reflection;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;

using Prodige.Drawing.Styles;

namespace MapLoader20
{
	public class EmbeddedFont
	{
		static PrivateFontCollection pfc = new PrivateFontCollection();
		
		public static void LoadFonts()
		{
			Assembly assembly = Assembly.GetExecutingAssembly();
			string[] resourceNames = assembly.GetManifestResourceNames();
			foreach(string name in resourceNames)
			{
				if (name.ToLower().EndsWith(".ttf"))
				{
					Stream stream = assembly.GetManifestResourceStream(name);
					byte[] data=new byte[stream.Length];
					stream.Read(data, 0, (int)stream.Length);
					stream.Close();
					// The collection reads the font from this memory for its whole life, so the copy is never freed.
					IntPtr pt = Marshal.AllocCoTaskMem(data.Length);
					Marshal.Copy(data, 0, pt, data.Length);
					pfc.AddMemoryFont(pt, data.Length);
				}
			}

			TextAppearance.FindFontFamily += new FindFontFamilyEventHandler(TextAppearance_FindFontFamily);
		}

		public static FontFamily GetFontFamily(string name)
		{
			name = name.ToLower();
			// Names match case-insensitively, and null is returned when no loaded family matches.
			foreach(FontFamily ff in pfc.Families)
			{
				if (ff.Name.ToLower() == name)
					return ff;
			}
			return null;
		}

		private static void TextAppearance_FindFontFamily(object sender, FindFontFamilyEventArgs args)
		{
			args.FontFamily = GetFontFamily(args.FamilyName.ToLower());
		}
	}
}
