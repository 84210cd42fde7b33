/*
 * Extension methods that build log text. Params and Monitor both just run string.Format with the
 * given arguments, Field joins a name and a value with an equals sign, and the five colour helpers
 * all go through Color.
 */
namespace CoreSystem
{
    /// <summary>
    /// Formatting helpers for log text. The colour helpers wrap the text in rich-text colour tags.
    /// </summary>
    public static class StringExtensions
    {
        public static string Params(this string format, params object[] args)
        {
            // Throws FormatException when the format names an argument index past the array, for
            // example "{1}" with only one argument.
            return string.Format(format, args);
        }

        public static string Monitor(this string format, params object[] args)
        {
            return string.Format(format, args);
        }

        /// <summary>
        /// Example: "Mode".Field(true) gives "Mode=True".
        /// </summary>
        public static string Field(this string name, object value)
        {
            // A null value gives "name=", since concatenation turns null into an empty string.
            return name + "=" + value;
        }

        public static string Red(this string s)
        {
            return Color(s, "red");
        }

        public static string Green(this string s)
        {
            return Color(s, "green");
        }

        public static string Yellow(this string s)
        {
            return Color(s, "yellow");
        }

        public static string Cyan(this string s)
        {
            return Color(s, "cyan");
        }

        public static string Magenta(this string s)
        {
            return Color(s, "magenta");
        }

        static string Color(string s, string color)
        {
            return "<color=" + color + ">" + s + "</color>";
        }
    }
}
