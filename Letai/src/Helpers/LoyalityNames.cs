/*
 * Fixed Russian display labels for loyalty categories, with GiftId holding an identifier-style
 * value rather than a label.
 */
namespace Letai.Helpers
{
	public class LoyalityNames
	{
		public static string Internet {get{ return "Интернет";  }}
		public static string Mobile {get{ return "Мобильная связь";}}
		public static string Television{get{ return "Телевидение";}}
		public static string Phone {get{ return "Телефония"; }}
		public static string Gifts {get {return "Сувениры"; }}
		public static string GiftId { get { return "TTKLOY_SOUVENIR"; } }
	}
}
