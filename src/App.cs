/*
 * Turns the first four command-line arguments into the main window's left, top, width and height,
 * then shows that window. If any of the four is missing or fails to parse, all four defaults (0,
 * 0, 256, 256) are used together, never a mix.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Windows;

namespace WaitCV;

public partial class App : Application
{
	private const double DefaultLeft = 0;
	private const double DefaultTop = 0;
	private const double DefaultWidth = 256;
	private const double DefaultHeight = 256;

	private void OnStartup(object sender, StartupEventArgs e)
	{
		var (left, top, width, height) = ParseWindowBounds(e.Args);
		var window = new MainWindow(left, top, width, height);
		window.Show();
	}

	private static (double Left, double Top, double Width, double Height) ParseWindowBounds(IReadOnlyList<string> args)
	{
		// Left and top may be negative, but width and height must be above zero. Arguments after
		// the fourth are ignored. Invariant culture makes "1.5" parse the same on every locale.
		if (args.Count >= 4 &&
			TryParseDouble(args[0], out var left) &&
			TryParseDouble(args[1], out var top) &&
			TryParsePositive(args[2], out var width) &&
			TryParsePositive(args[3], out var height))
		{
			return (left, top, width, height);
		}

		return (DefaultLeft, DefaultTop, DefaultWidth, DefaultHeight);
	}

	private static bool TryParseDouble(string value, out double result)
	{
		return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
	}

	private static bool TryParsePositive(string value, out double result)
	{
		return TryParseDouble(value, out result) && result > 0;
	}
}
