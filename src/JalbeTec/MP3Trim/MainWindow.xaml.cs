using System;
using System.IO;
using System.Windows;
using JalbeTec.MP3Trim.Properties;
using Microsoft.Win32;

namespace JalbeTec.MP3Trim
{
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        MainWindowViewModel ViewModel
        {
            get { return (MainWindowViewModel)DataContext; }
        }

        void OnOpen(object sender, RoutedEventArgs e)
        {
            var dialog = new OpenFileDialog { Filter = "*.mp3|*.mp3", InitialDirectory = Settings.Default.LastPath };
            if (dialog.ShowDialog(this) != true)
            {
                return;
            }
            Settings.Default.LastPath = Path.GetDirectoryName(dialog.FileName);
            Settings.Default.Save();

            MainWindowViewModel viewModel;
            try
            {
                viewModel = new MainWindowViewModel(dialog.FileName);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, Cultures.Resources.Error);
                return;
            }
            ViewModel.Dispose();
            DataContext = viewModel;
        }

        void OnSave(object sender, RoutedEventArgs e)
        {
            ViewModel.ExportTrimmed(null);
        }

        void OnSaveAs(object sender, RoutedEventArgs e)
        {
            var dialog = new SaveFileDialog { Filter = "*.mp3|*.mp3", InitialDirectory = Settings.Default.LastPath };
            if (dialog.ShowDialog(this) == true)
            {
                ViewModel.ExportTrimmed(dialog.FileName);
            }
        }

        void OnClosed(object sender, EventArgs e)
        {
            ViewModel.Dispose();
        }
    }
}
