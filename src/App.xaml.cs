using System.Windows;

namespace WordsInNoise;

/// <summary>
///     Interaction logic for App.xaml
/// </summary>
public partial class App
{
}
