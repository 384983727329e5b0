/*
 * Opens the window at exactly the given bounds; Manual startup location keeps Left and Top in
 * effect.
 */
using System.Windows;

namespace WaitCV;

public partial class MainWindow : Window
{
	public MainWindow(double left, double top, double width, double height)
	{
		InitializeComponent();
		WindowStartupLocation = WindowStartupLocation.Manual;
		Left = left;
		Top = top;
		Width = width;
		Height = height;
	}
}
