/*
 * Reads every embedded resource whose name ends in ".ttf" into memory and adds it to one shared
 * static PrivateFontCollection. It then hooks the Prodige text lookup so that family names are
 * resolved against that collection. LoadFonts must run before any text that needs these fonts is
 * drawn.
 */
using System;
using System.Reflection;
using System.Drawing.Text;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

namespace LanleFen
{
	/// <summary>
	/// This a class that sets up a global private font collection from the fonts
	/// embedded in the assembly. To use it, just add a ttf as an embedded resource
	/// and call EmbeddedFont.LoadFonts.
	/// </summary>
	public class EmbeddedFont
	{
		private static PrivateFontCollection pfc = new PrivateFontCollection();

		public static void LoadFonts() 
		{
            Assembly assembly = Assembly.GetExecutingAssembly();
            string[] resources = assembly.GetManifestResourceNames();
            foreach(string res in resources)
            {
                // Lower-casing the name also lets ".TTF" match.
                if(res.ToLower().EndsWith(".ttf"))
                {
                    Stream s = assembly.GetManifestResourceStream(res);
                    byte[] buf = new byte[s.Length];
                    s.Read(buf, 0, (int)s.Length);
                    s.Close();

                    // The collection reads the font from this memory for as long as it lives, so
                    // the copy is made outside the garbage collector's heap and never freed.
                    IntPtr ptr = Marshal.AllocCoTaskMem(buf.Length);
                    Marshal.Copy(buf, 0, ptr, buf.Length);
                    pfc.AddMemoryFont(ptr, buf.Length);
                }
            }

			Prodige.Drawing.Styles.TextAppearance.FindFontFamily += new Prodige.Drawing.Styles.FindFontFamilyEventHandler(TextAppearance_FindFontFamily);
		}

		public static FontFamily GetFontFamily(string name)
		{
			// Both sides are lower-cased, so the match ignores case; if no family matches, null is
			// returned.
			name = name.ToLower();
			// find the font family we've added recently - the one from the private collection
			foreach (FontFamily family in pfc.Families)
			{
				if(family.Name.ToLower() == name)
					return family;
			}
			return null;
		}

		private static void TextAppearance_FindFontFamily(object sender, Prodige.Drawing.Styles.FindFontFamilyEventArgs args)
		{
			string name = args.FamilyName.ToLower();
			// The result is null when the name is not in the private collection.
			args.FontFamily = GetFontFamily(name);
		}
	}
}
