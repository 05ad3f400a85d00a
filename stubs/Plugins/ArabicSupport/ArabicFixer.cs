// Stand-in for ArabicSupport.ArabicFixer: orders text for right-to-left display by reversing the characters
// of each line (line order kept), with brackets mirrored and runs of Latin letters and digits kept left to
// right; letter joining is not rebuilt.
using System.Text;

namespace ArabicSupport
{
	public static class ArabicFixer
	{
		public static string Fix(string str) => Fix(str, false, false);

		// Without showTashkeel the vowel marks (U+064B..U+0652) are dropped; every caller keeps Western digits.
		public static string Fix(string str, bool showTashkeel, bool useHinduNumbers)
		{
			if (str == null)
				return null;
			string[] lines = str.Split('\n');
			for (int l = 0; l < lines.Length; l++)
			{
				StringBuilder sb = new StringBuilder(lines[l].Length);
				for (int i = lines[l].Length - 1; i >= 0; i--)
				{
					char c = lines[l][i];
					if (!showTashkeel && c >= '\u064B' && c <= '\u0652')
						continue;
					sb.Append(Mirror(c));
				}
				for (int i = 0, run; i < sb.Length; i = run + 1)
				{
					for (run = i; run < sb.Length && IsLeftToRight(sb[run]); run++) { }
					for (int a = i, b = run - 1; a < b; a++, b--)
						(sb[a], sb[b]) = (sb[b], sb[a]);
				}
				lines[l] = sb.ToString();
			}
			return string.Join("\n", lines);
		}

		static bool IsLeftToRight(char c) => c < 128 && char.IsLetterOrDigit(c);

		static char Mirror(char c)
		{
			int i = "(){}[]<>".IndexOf(c);
			return i < 0 ? c : ")(}{][><"[i];
		}
	}
}
