using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using WordsInNoise.Helpers;

namespace WordsInNoise;

/// <summary>
///     Interaction logic for AnswerWindow.xaml
/// </summary>
public partial class AnswerWindow
{
    /// <summary>
    /// Raised with the clicked button as sender, because the owner reads its Tag and walks its
    /// parents to find this window.
    /// </summary>
    public delegate void DataChangedEventHandler(object sender, EventArgs e);

    private bool leftButtonSelected;

    private int _wordCount = 1;
    private bool rightButtonSelected;

    public AnswerWindow()
    {
        InitializeComponent();
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
    }

    public event DataChangedEventHandler DataChanged;

    private void PlayTrack(object sender, EventArgs eventArgs)
    {
    }

    /// <summary>
    /// Closes the window without reporting to the owner, so no further word is played.
    /// </summary>
    private void Stop_Click(object sender, RoutedEventArgs e)
    {
        Close();
    }

    private void Correct_OnClick(object sender, RoutedEventArgs e)
    {
        DataChanged?.Invoke(sender, new EventArgs());
    }

    private void WrongButton_OnClick(object sender, RoutedEventArgs e)
    {
        DataChanged?.Invoke(sender, new EventArgs());
    }

    /// <summary>
    /// The owner hid itself when opening this window, so closing here is the only place it is shown
    /// again. The saved ear volumes are put back too, in case no word was played after Play.
    /// </summary>
    private void Window_Closed(object sender, EventArgs e)
    {
        ((MainWindow)Owner).defaultDevice.AudioEndpointVolume.Channels[0].VolumeLevel = ((MainWindow)Owner).leftVolume;
        ((MainWindow)Owner).defaultDevice.AudioEndpointVolume.Channels[1].VolumeLevel = ((MainWindow)Owner).rightVolume;
        Owner.Visibility = Visibility.Visible;
    }

    /// <summary>
    /// Reads the session state from the owner on each call, so the owner must be a MainWindow with
    /// the word list loaded.
    /// </summary>
    public void Start_Click(object sender, RoutedEventArgs e)
    {
        var wordsList = ((MainWindow)Owner).wordsList;
        var noiseFilename = ((MainWindow)Owner).noiseFilename;
        var wordCount = ((MainWindow)Owner)._wordCount;
        var outputDeviceWave = ((MainWindow)Owner).outputDeviceWave;
        var outputDeviceNoise = ((MainWindow)Owner).outputDeviceNoise;
        var defaultDevice = ((MainWindow)Owner).defaultDevice;
        var leftVolume = ((MainWindow)Owner).leftVolume;
        var rightVolume = ((MainWindow)Owner).rightVolume;
        var startSnr = ((MainWindow)Owner)._startSnr;
        var currentSnr = ((MainWindow)Owner)._currentSnr;
        leftButtonSelected = ((MainWindow)Owner).leftButtonSelected;
        rightButtonSelected = ((MainWindow)Owner).rightButtonSelected;

        // Word keys run from 1 to Count, so past Count every word has been answered.
        if (wordCount > wordsList.Count)
        {
            MessageBox.Show("Session has been completed", "Completed", MessageBoxButton.OK, MessageBoxImage.Information);
            return;
        }

        // PlayWord puts both channels back after each word, so the unselected ear is turned down
        // again before every word.
        if (leftButtonSelected == false) defaultDevice.AudioEndpointVolume.Channels[0].VolumeLevel = -60.0f;
        if (rightButtonSelected == false) defaultDevice.AudioEndpointVolume.Channels[1].VolumeLevel = -60.0f;
        WordLabel.Content = wordsList[wordCount].Word;
        SnrValue.Text = currentSnr.ToString(CultureInfo.InvariantCulture);
        InvalidateVisual();
        // PlayWord blocks until playback stops. Its ref results land in these locals, not in the
        // owner's fields.
        AudioHelpers.PlayWord(wordsList[wordCount], noiseFilename, ref outputDeviceWave, ref outputDeviceNoise,
            ref defaultDevice, ref leftVolume, ref rightVolume, startSnr, ref currentSnr, ref wordCount);
    }

    #region Helpers

    public static class VisualTreeHelperExtensions
    {
        /// <summary>
        /// Starts from the parent, so the object passed in is never returned itself; gives null
        /// when no ancestor is of type T.
        /// </summary>
        public static T FindAncestor<T>(DependencyObject dependencyObject)
            where T : class
        {
            var target = dependencyObject;
            do
            {
                target = VisualTreeHelper.GetParent(target);
            } while (target != null && !(target is T));

            return target as T;
        }
    }

    #endregion
}
