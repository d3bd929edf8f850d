/*
 * Collects session settings, prepares ear volumes and hands the session to an answer window. Play
 * checks the ears, the listener and the number fields, loads the word list and noise path, saves
 * both channel volumes, turns down an unselected ear, hides itself and opens AnswerWindow as an
 * owned window. The public fields are shared state that AnswerWindow reads through its Owner for
 * each word. Each Correct or Wrong answer returns through DataChanged, which adjusts the current
 * SNR, advances the word counter and raises Click on the answer window's Start button.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using NAudio.CoreAudioApi;
using NAudio.Wave;
using WordsInNoise.Helpers;
using WordsInNoise.Properties;

namespace WordsInNoise;

/// <summary>
///     Interaction logic for MainWindow.xaml
/// </summary>
public partial class MainWindow
{
    public AnswerWindow answerWindow;
    public MMDeviceEnumerator deviceEnumerator = new();
    /// <summary>
    /// Render endpoint fetched on each Play; its channel volumes are changed and later put back
    /// from leftVolume and rightVolume.
    /// </summary>
    public MMDevice defaultDevice;

    public WaveOutEvent outputDeviceWave;
    public WaveOutEvent outputDeviceNoise;
    public bool leftButtonSelected, rightButtonSelected;
    /// <summary>
    /// Key of the next word in wordsList; Play sets it to 1 and DataChanged raises it.
    /// </summary>
    public int _wordCount;
    public Dictionary<int, ListItem> wordsList;
    public string noiseFilename;
    /// <summary>
    /// Endpoint channel levels saved at Play, put back after each word and when the answer window
    /// closes.
    /// </summary>
    public float leftVolume, rightVolume;
    /// <summary>
    /// _currentSnr starts at _startSnr in Play and moves with each answer; PlayWord scales the word
    /// to reach it.
    /// </summary>
    public double _startSnr, _currentSnr;

    public int _maxTrials;
    public double _initialStepSnr, _finalStepSnr, _currentStepSize;
    /// <summary>
    /// True from Play until the first wrong answer; correct answers lower the SNR only while it
    /// holds.
    /// </summary>
    public bool _downwards;

    public MainWindow()
    {
        InitializeComponent();
        WindowStartupLocation = WindowStartupLocation.CenterScreen;
        ListenerName.Text = "demo";


        leftButtonSelected = rightButtonSelected = true;
        InitListsDropdown();
        InitMaskerFilesDropdown();

        ListsCombobox.SelectedIndex = 0;
        MaskerFilesCombobox.SelectedIndex = 0;

        AudioLevel.Value = 5;

        if (outputDeviceWave == null) outputDeviceWave = new WaveOutEvent();
        if (outputDeviceNoise == null) outputDeviceNoise = new WaveOutEvent();
    }

    private void InitListsDropdown()
    {
        ListsCombobox.Items.Add("List 1");
        ListsCombobox.Items.Add("List 2");
        ListsCombobox.Items.Add("List 3");
        ListsCombobox.Items.Add("List 4");
        ListsCombobox.Items.Add("List 5");
        ListsCombobox.Items.Add("List 6");
        ListsCombobox.Items.Add("List 7");
        ListsCombobox.Items.Add("List 8");
    }

    private void Start_Click(object sender, RoutedEventArgs e)
    {
        AddNoise();
    }

    private bool CheckListenerCode()
    {
        if (string.IsNullOrWhiteSpace(ListenerName.Text.Trim()))
        {
            MessageBox.Show("Please type the listener name before starting the session!", "Error",
                MessageBoxButton.OK, MessageBoxImage.Warning);

            return false;
        }

        return true;
    }

    private void InitMaskerFilesDropdown()
    {
        MaskerFilesCombobox.Items.Add("Filtered babble");
        MaskerFilesCombobox.Items.Add("Speech noise");
    }

    /// <summary>
    /// Order matters: the ear and listener checks and the number fields must pass before any
    /// endpoint volume is changed, since the volume is only put back after a word plays or the
    /// answer window closes.
    /// </summary>
    private void Play_Click(object sender, RoutedEventArgs e)
    {
        if (!CheckSelectedEars()) return;
        if (!CheckListenerCode()) return;

        // The selected item is the list name, such as "List 1", which GetWords turns into a file
        // name.
        wordsList = FileHelpers.GetWords(ListsCombobox.SelectedValue.ToString());
        noiseFilename = FileHelpers.GetNoiseFile(MaskerFilesCombobox.SelectedValue.ToString());

        try
        {
            // Convert uses the current culture here, so the typed decimal separator must match it;
            // an empty field throws FormatException too.
            _startSnr = Convert.ToDouble(StartSnrValue.Text);
            _currentSnr = _startSnr;

            _initialStepSnr = Convert.ToDouble(InitialStepValue.Text);
            _currentStepSize = _initialStepSnr;
            _finalStepSnr = Convert.ToDouble(FinalStepValue.Text);

            _maxTrials = Convert.ToInt32(MaxTrialsValue.Text);
        }
        catch (FormatException)
        {
            MessageBox.Show("Please type a number in each session field before starting the session!", "Error",
                MessageBoxButton.OK, MessageBoxImage.Warning);

            return;
        }

        // Channel 0 is taken as left and 1 as right, so the endpoint must have at least two
        // channels.
        defaultDevice = deviceEnumerator.GetDefaultAudioEndpoint(DataFlow.Render, Role.Multimedia);
        // Each level is saved before it is changed, so the real level is kept for restoring; -60
        // dB turns an unselected ear down.
        leftVolume = defaultDevice.AudioEndpointVolume.Channels[0].VolumeLevel;
        if (leftButtonSelected == false) defaultDevice.AudioEndpointVolume.Channels[0].VolumeLevel = -60.0f;
        rightVolume = defaultDevice.AudioEndpointVolume.Channels[1].VolumeLevel;
        if (rightButtonSelected == false) defaultDevice.AudioEndpointVolume.Channels[1].VolumeLevel = -60.0f;

        _downwards = true;
        _wordCount = 1;



        // Hidden rather than closed, since the answer window reads this window's fields and shows
        // it again when it closes.
        Visibility = Visibility.Hidden;

        answerWindow = new AnswerWindow();
        answerWindow.DataChanged += AnswerWindow_DataChanged;
        // AnswerWindow casts Owner to MainWindow to read the session state, so this link is
        // required.
        answerWindow.Owner = this;

        answerWindow.Show();
    }

    private bool CheckSelectedEars()
    {
        if (leftButtonSelected == false && rightButtonSelected == false)
        {
            MessageBox.Show("Please select at least one ear!", "Error",
                MessageBoxButton.OK, MessageBoxImage.Warning);

            return false;
        }

        return true;
    }

    private void PreviewTextInputTextBoxKeyDown(object sender, TextCompositionEventArgs e)
    {
    }

    /// <summary>
    /// Only compares the sample rates of two fixed files; it plays nothing.
    /// </summary>
    private void AddNoise()
    {

        using var wavFileSource = new AudioFileReader(Directory.GetCurrentDirectory() + "\\Audio\\Words\\cake.wav");
        using var noiseFile = new AudioFileReader(Directory.GetCurrentDirectory() + "\\Audio\\Noise\\filtered babble.wav");

        if (!wavFileSource.WaveFormat.SampleRate.Equals(noiseFile.WaveFormat.SampleRate))
            MessageBox.Show("Sample rate of audio and noise is not the same!", "Error",
                MessageBoxButton.OK, MessageBoxImage.Error);
    }

    private void EarLeftButton_OnClick(object sender, RoutedEventArgs e)
    {
        if (leftButtonSelected)
        {
            EarLeftButton.Background = new SolidColorBrush(Colors.LightGray);
            leftButtonSelected = false;
        }
        else
        {
            EarLeftButton.Background = new SolidColorBrush(Colors.Aquamarine);
            leftButtonSelected = true;
        }
    }

    private void EarRightButton_OnClick(object sender, RoutedEventArgs e)
    {
        if (rightButtonSelected)
        {
            EarRightButton.Background = new SolidColorBrush(Colors.LightGray);
            rightButtonSelected = false;
        }
        else
        {
            EarRightButton.Background = new SolidColorBrush(Colors.Aquamarine);
            rightButtonSelected = true;
        }
    }

   
    /// <summary>
    /// Runs on Correct and Wrong. The sender must be a Button whose Tag is set, or the cast
    /// and ToString throw.
    /// </summary>
    private void AnswerWindow_DataChanged(object sender, EventArgs e)
    {
        var sendertag = ((Button)sender).Tag.ToString();
        Debug.WriteLine(sendertag);

        Debug.WriteLine("EVENT RECEIVED");

        // Example: with start SNR 10 and initial step 2, a correct answer while descending at the
        // initial step gives 8; once any answer was wrong, correct answers leave the SNR
        // unchanged.
        if (sendertag.Equals("Correct", StringComparison.InvariantCultureIgnoreCase))
            if (_downwards && Math.Abs(_currentStepSize - _initialStepSnr) < .1)
                _currentSnr -= _initialStepSnr;


        // A wrong answer raises the SNR by 1 while above the final step value, and from then on
        // the direction is up.
        if (sendertag.Equals("Wrong", StringComparison.InvariantCultureIgnoreCase))
        {
            if (_currentSnr > _finalStepSnr)
                _currentSnr++;
            _downwards = false;
        }

        var path = _downwards ? "down" : "up";
        Debug.WriteLine($"path: {path}");
        Debug.WriteLine($"snr: {_currentSnr}");

        // Start_Click reads this counter from the owner, so the next word uses the new key; past
        // Count it reports the session completed.
        _wordCount++;

        // Climbs two parents from the clicked button, so the button must sit in a panel that is
        // the window's direct content.
        var answerWindow = ((FrameworkElement)((FrameworkElement)sender).Parent).Parent as AnswerWindow;
        // Raising Click on the answer window's Start button runs its handlers immediately, inside
        // this handler.
        answerWindow.StartButton.RaiseEvent(new RoutedEventArgs(ButtonBase.ClickEvent));
    }
}
