using Xamarin.Forms;

namespace Letai.Helpers
{
	/// <summary>
	/// Each property builds a new Color on every read; nothing is cached.
	/// </summary>
	public class Colors
	{
		/// <summary>
		/// Background Color for bars and pages headers
		/// </summary>
		public static Color BarBackgroundColor { get { return BlueColor; } }

		/// <summary>
		/// Page background color
		/// </summary>
		public static Color BackgroundColor { get { return Color.FromHex ("#E7E7E7"); } }

		/// <summary>
		/// Background color for backgrounds of ViewCell
		/// </summary>
		public static Color ItemBackgroundColor { get { return Color.FromHex ("#FFFFFF"); } }

		/// <summary>
		/// Text color for account names
		/// </summary>
		public static Color AccountTitleColor { get { return Color.FromHex ("#000000"); } }

		/// <summary>
		/// Same value as BackgroundColor, so separators blend into the page background unless one
		/// of them changes.
		/// </summary>
		public static Color SeparatorBackgroundColor { get { return Color.FromHex ("#E7E7E7"); } }

		/// <summary>
		/// Color #007BC2
		/// </summary>
		public static Color BlueColor { get { return Color.FromRgb (0, 123, 194); } }
		/// <summary>
		/// Color #74B1D5
		/// </summary>
		public static Color BluepaleColor { get { return Color.FromRgb (116, 177, 213); } }
		/// <summary>
		/// Color #EB6420
		/// </summary>
		public static Color OrangeColor { get { return Color.FromRgb (235, 100, 32); } }
		/// <summary>
		/// Color #6C6C6C
		/// </summary>
		public static Color GrayColor { get { return Color.FromHex ("#6C6C6C"); } }

		public static Color BlackColor { get { return Color.FromHex ("#000000"); } }

		public static Color ButtonTextColor { get { return Color.FromHex ("#FFFFFF"); } }
		/// <summary>
		/// Цвет кнопки "Оплатить"
		/// </summary>
		public static Color PayButtonColor { get { return Color.FromHex ("#D62631"); } }
	}
}
