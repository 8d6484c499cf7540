/*
 * Twenty-one named colors in alphabetical order, from BLACK at zero to YELLOW at twenty.
 */
namespace com.RALVETO.Debug
{
	public enum COLOR
	{
		BLACK,
		BLUE,
		BROWN,
		CYAN,
		DARKBLUE,
		FUCHSIA,
		GREEN,
		GREY,
		LIGHTBLUE,
		LIME,
		MAGENTA,
		MAROON,
		NAVY,
		OLIVE,
		ORANGE,
		PURPLE,
		RED,
		SILVER,
		TEAL,
		WHITE,
		YELLOW
	}
}
