/*
 * Drives the trim window for one MP3 file. The constructor opens the file with an Mp3FileReader
 * and hands it to a WaveOutEvent player. It also sets up a DispatcherTimer that ends each preview
 * after the PlayingTime setting, and builds the MyWaveViewer, which redraws on most property
 * changes. StartSeconds is the amount cut from the head and EndSeconds the amount cut from the
 * tail. The two preview commands play the seconds just after the head cut or just before the tail
 * cut, and they block each other through the playing flags. Automatic trim scans decoded samples
 * for the first and last nonzero ones. ExportTrimmed disposes the reader and player, then copies
 * only the kept frames, with the tags, to a file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using JalbeTec.Controls;
using System.Windows.Threading;
using JalbeTec.MP3Trim.Properties;
using AudioChunk = NAudio.Wave.Mp3Frame;
using AudioFileReader = NAudio.Wave.Mp3FileReader;
using AudioPlayer = NAudio.Wave.WaveOutEvent;
using AudioStreamBase = NAudio.Wave.WaveStream;
using Mp3Parser = NAudio.Wave.Mp3FileReader;
using PlaybackStoppedEventArgs = NAudio.Wave.StoppedEventArgs;

namespace JalbeTec.MP3Trim
{
    /// <summary>
    /// Serves as the DataContext for the MainWindow UI
    /// </summary>
    public class MainWindowViewModel : ViewModel, IDisposable
    {
        /// <summary>
        /// One reader serves the player, the automatic trim scans and the viewer (through
        /// GetReader). Each of them moves the same CurrentTime, so each seeks before it reads.
        /// </summary>
        readonly AudioFileReader inputStream;
        readonly AudioPlayer outputDevice;

        RelayCommand startPlayCommand;
        bool playing;
        readonly DispatcherTimer playingTimer;
        RelayCommand endPlayCommand;
        readonly string originalMp3File;
        double startSeconds;
        double endSeconds;
        bool loaded;
        /// <summary>
        /// disposed lets Dispose run its body only once, and makes GetReader return null
        /// afterwards, which stops the viewer reading a closed reader.
        /// </summary>
        bool playingStart, playingEnd, disposed;
        RelayCommand automaticTrimCommand;
        MyWaveViewer _myWaveViewer;

        /// <summary>
        /// Constructor used for Xaml only
        /// </summary>
        public MainWindowViewModel()
        { }

        /// <summary>
        /// Constructor used for real contents. Reads in the MP3 file and opens it for UI purposes
        /// </summary>
        /// <param name="originalMp3File"></param>
        public MainWindowViewModel(string originalMp3File)
        {
            this.originalMp3File = originalMp3File;

            // The reader is opened before the player, and handed to it before anything subscribes.
            // A file that cannot be opened throws here, before the player, the timer or the viewer
            // exist.
            inputStream = new AudioFileReader(originalMp3File);

            outputDevice = new AudioPlayer();
            outputDevice.Volume = 1F;
            outputDevice.Init(inputStream);

            outputDevice.PlaybackStopped += outputDevice_PlaybackStopped;

            playingTimer = new DispatcherTimer();
            // The setting is in whole seconds. PlayCommon reads it again at each start, and the
            // PlayingTime setter also updates this interval.
            playingTimer.Interval = TimeSpan.FromSeconds(Settings.Default.PlayingTime);
            playingTimer.Tick += playingTimer_OnTick;

            Loaded = true;

            // The viewer subscribes to PropertyChanged in its own constructor, so it does not
            // receive the Loaded change raised just above; it starts with an empty column cache.
            this.MyWaveViewer = new MyWaveViewer(this);
        }

        public MyWaveViewer MyWaveViewer
        {
            get { return _myWaveViewer; }
            set { _myWaveViewer = value;}
        }

        /// <summary>
        /// Returns null once Dispose has run, even though the readonly field still holds the
        /// disposed reader.
        /// </summary>
        internal AudioStreamBase GetReader()
        {
            if (disposed)
            {
                return null;
            }
            return inputStream;
        }

        /// <summary>
        /// If Loaded, gets the file name, otherwise a place-holder
        /// </summary>
        public string Title
        {
            get
            {
                if (Loaded)
                {
                    return Path.GetFileName(originalMp3File);
                }
                return "Trimming...";
            }
        }

        /// <summary>
        /// Is a file loaded? Used for DataTriggers
        /// </summary>
        public bool Loaded
        {
            get { return loaded; }
            set
            {
                loaded = value;
                NotifyPropertyChanged(() => Loaded);
            }
        }

        /// <summary>
        /// Ends a preview PlayingTime seconds after PlayCommon started the timer; a tick while
        /// nothing plays does nothing.
        /// </summary>
        private void playingTimer_OnTick(object sender, EventArgs e)
        {
            if (Playing)
            {
                StopPlaying();
            }
        }

        public float Volume
        {
            // Before the file is loaded or after Dispose the player is not touched: the getter
            // reports full volume and the setter ignores the value.
            get
            {
                if (!Loaded)
                {
                    return 1F;
                }
                return outputDevice.Volume;
            }
            set
            {
                if (Loaded)
                {
                    outputDevice.Volume = value;
                }
            }
        }

        /// <summary>
        /// Length in seconds
        /// </summary>
        public int FullLength
        {
            get 
            {
                if (!Loaded)
                {
                    return 0;
                }
                // Rounds up to whole seconds, so a 187.2 s file reports 188.
                return (int)Math.Ceiling(inputStream.TotalTime.TotalSeconds);
            }
        }

        public int FullSamples
        {
            get 
            {
                if (!Loaded)
                {
                    return 0;
                }
                // Counts sample frames per channel, rounded down: 187.2 s at 44,100 Hz gives
                // 8,255,520. An int holds this only up to about 48,700 seconds at that rate.
                return (int)Math.Floor(inputStream.TotalTime.TotalSeconds * inputStream.WaveFormat.SampleRate);
            }
        }

        /// <summary>
        /// Start in seconds
        /// </summary>
        public double StartSeconds
        {
            get { return startSeconds; }
            set
            {
                 // There is no range check; the value goes straight to the previews and the
                 // export. Each change clears the viewer's cached columns because the property
                 // name does not start with Playing.
                 startSeconds = value;
                NotifyPropertyChanged(() => StartSeconds);
            }
        }

        /// <summary>
        /// End in seconds
        /// </summary>
        public double EndSeconds
        {
            get { return endSeconds; }
            set
            {
                endSeconds = value;
                NotifyPropertyChanged(() => EndSeconds);
            }
        }

        public RelayCommand StartPlayCommand
        {
            get
            {
                // Created on first use. The same command starts and stops the head preview, and it
                // is disabled while the tail preview runs.
                return startPlayCommand ?? (startPlayCommand = new RelayCommand(x =>
                {
                    if (Playing)
                    {
                        StopPlaying();
                    }
                    else
                    {
                        // Seeks to the head cut so the preview begins where the exported file will
                        // begin.
                        inputStream.CurrentTime = TimeSpan.FromSeconds(StartSeconds);
                        PlayCommon(true);
                    }
                },
                    x => Loaded && !PlayingEnd));
            }
        }

        /// <summary>
        /// Sets the flags first so both commands re-evaluate CanExecute. It then plays from
        /// whatever position the caller seeked to and starts the timer with the current setting.
        /// </summary>
        void PlayCommon(bool forStart)
        {
            Playing = true;
            if (forStart)
            {
                PlayingStart = true;
            }
            else
            {
                PlayingEnd = true;
            }
            outputDevice.Play();
            playingTimer.Interval = TimeSpan.FromSeconds(Settings.Default.PlayingTime);
            playingTimer.Start();
        }

        public bool Playing
        {
            get { return playing; }
            set
            {
                // Each of the three flag setters acts only on a real change. It then notifies and
                // makes both preview commands re-query CanExecute; reading those command
                // properties creates the commands if they do not exist yet.
                if (playing != value)
                {
                    playing = value;
                    NotifyPropertyChanged(() => Playing);
                    StartPlayCommand.RaiseCanExecuteChanged();
                    EndPlayCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool PlayingStart
        {
            get { return playingStart; }
            set
            {
                if (playingStart != value)
                {
                    playingStart = value;
                    NotifyPropertyChanged(() => PlayingStart);
                    StartPlayCommand.RaiseCanExecuteChanged();
                    EndPlayCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool PlayingEnd
        {
            get { return playingEnd; }
            set
            {
                if (playingEnd != value)
                {
                    playingEnd = value;
                    NotifyPropertyChanged(() => PlayingEnd);
                    StartPlayCommand.RaiseCanExecuteChanged();
                    EndPlayCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public RelayCommand EndPlayCommand
        {
            get
            {
                return endPlayCommand ?? (endPlayCommand = new RelayCommand(x =>
                {
                    if (Playing)
                    {
                        StopPlaying();
                    }
                    else
                    {
                        // The tail preview ends at the tail cut. With 200 s total, EndSeconds 3
                        // and PlayingTime 5, it starts at 192 s and the timer stops it at about
                        // 197 s.
                        inputStream.CurrentTime = TimeSpan.FromSeconds(inputStream.TotalTime.TotalSeconds - EndSeconds - Settings.Default.PlayingTime);
                        PlayCommon(false);
                    }
                },
                    x => Loaded && !PlayingStart));
            }
        }

        /// <summary>
        /// Called by both toggle commands, the timer tick and the PlaybackStopped handler. Pause
        /// keeps the player bound to the reader, and each preview seeks before playing again.
        /// </summary>
        void StopPlaying()
        {
            Playing = false;
            PlayingStart = false;
            PlayingEnd = false;
            outputDevice.Pause();
            playingTimer.Stop();
        }

        /// <summary>
        /// Save the trimmed MP3 but don't close the window
        /// </summary>
        /// <param name="fileName"></param>
        internal void ExportTrimmed(string fileName)
        {
            // A null file name writes over the original file.
            if (fileName == null)
            {
                fileName = originalMp3File;
            }
            if (Playing)
            {
                StopPlaying();
            }
            // Disposing releases the reader's hold on the original file so it can be overwritten.
            // After this the view model cannot play: Loaded is false and GetReader returns null.
            Dispose();

            MemoryStream inputStream2 = null;
            try
            {
                inputStream2 = new MemoryStream();

                // The whole file is copied into memory and its handle closed before File.Create
                // truncates the destination, so source and destination may be the same path.
                using (FileStream sourceFileStream = File.OpenRead(originalMp3File))
                {
                    sourceFileStream.CopyTo(inputStream2);
                }

                // Rewinds the copy so the parser reads from the first byte.
                inputStream2.Seek(0L, SeekOrigin.Begin);

                using (var mp3Reader = new Mp3Parser(inputStream2))
                {
                    using (var destFileStream = File.Create(fileName))
                    {
                        // The ID3v2 tag and the Xing header frame are written ahead of every audio
                        // frame; the ID3v1 tag ends the file.
                        if (mp3Reader.Id3v2Tag != null && mp3Reader.Id3v2Tag.RawData != null)
                        {
                            destFileStream.Write(mp3Reader.Id3v2Tag.RawData, 0, mp3Reader.Id3v2Tag.RawData.Length);
                        }
                        if (mp3Reader.XingHeader != null && mp3Reader.XingHeader.Mp3Frame != null && mp3Reader.XingHeader.Mp3Frame.RawData != null)
                        {
                            destFileStream.Write(mp3Reader.XingHeader.Mp3Frame.RawData, 0, mp3Reader.XingHeader.Mp3Frame.RawData.Length);
                        }

                        AudioChunk frame;
                        while ((frame = mp3Reader.ReadNextFrame()) != null)
                        {
                            // A frame is kept only when the reader time after reading it lies
                            // strictly between StartSeconds and TotalTime minus EndSeconds. With
                            // 200 s total, StartSeconds 2 and EndSeconds 3, frames timed inside
                            // (2, 197) are written.
                            if (mp3Reader.CurrentTime.TotalSeconds > StartSeconds && mp3Reader.CurrentTime.TotalSeconds < mp3Reader.TotalTime.TotalSeconds - EndSeconds)
                            {
                                destFileStream.Write(frame.RawData, 0, frame.RawData.Length);
                            }
                        }
                        // The ID3v1 tag is held as raw bytes and is written last, after the kept
                        // frames.
                        if (mp3Reader.Id3v1Tag != null)
                        {
                            destFileStream.Write(mp3Reader.Id3v1Tag, 0, mp3Reader.Id3v1Tag.Length);
                        }
                    }
                }
            }
            finally
            {
                if (inputStream2 != null)
                {
                    inputStream2.Dispose();
                }
            }
        }

        public int PlayingTime
        {
            get { return Settings.Default.PlayingTime; }
            set 
            { 
                Settings.Default.PlayingTime = value;
                // The null check covers the XAML-only constructor, which creates no timer; the new
                // value is saved to user settings at once.
                if (playingTimer != null)
                {
                    playingTimer.Interval = TimeSpan.FromSeconds(value);
                }
                Settings.Default.Save();
            }
        }

        /// <summary>
        /// Peform un-guided automatic trimming
        /// </summary>
        public RelayCommand AutomaticTrimCommand
        {
            get 
            {
                // Runs the head scan and then the tail scan; the command has no CanExecute
                // condition. Both scans move the shared reader's position.
                return automaticTrimCommand ?? (automaticTrimCommand = new RelayCommand(x =>
                {
                    AutomaticTrimStart();
                    AutomaticTrimEnd();
                }));
            }
        }

        /// <summary>
        /// Reads decoded PCM in 1024-byte blocks from the start and tests each 16-bit sample, both
        /// channels interleaved, for nonzero. The first hit sets StartSeconds to the reader time
        /// after that block minus 0.1 s, floored at 0: a hit in the block ending at 1.35 s gives
        /// 1.25.
        /// </summary>
        void AutomaticTrimStart()
        {
            inputStream.CurrentTime = TimeSpan.FromSeconds(0);

            // The search window is twice PlayingTime, which is 10 s by default. Silence longer
            // than that falls through to StartSeconds 0, so nothing is cut from the head.
            while (inputStream.CurrentTime.TotalSeconds < Settings.Default.PlayingTime * 2)
            {
                byte[] buffer = new byte[1024];
                int bytesRead = inputStream.Read(buffer, 0, buffer.Length);
                if (bytesRead == 0)
                {
                    break;
                }

                for (int index = 0; index < bytesRead; index += 2)
                {
                    if (BitConverter.ToInt16(buffer, index) != 0)
                    {
                        StartSeconds = Math.Max(0, inputStream.CurrentTime.TotalSeconds - 0.1);
                        return;
                    }
                }
            }

            //Entire song seems to just be blank...
            StartSeconds = 0;
        }

        /// <summary>
        /// Searches the tail backwards in steps of PlayingTime. Each pass reads from its seek point
        /// to the end. The reader time after the last block holding a nonzero sample is the last
        /// non-blank time, and EndSeconds is TotalTime minus that time.
        /// </summary>
        void AutomaticTrimEnd()
        {
            inputStream.CurrentTime = inputStream.TotalTime - TimeSpan.FromSeconds(Settings.Default.PlayingTime);
            int offset = 1;
            // Stays at the first seek point when no nonzero sample is found, so an all-silent
            // search gives EndSeconds of about PlayingTime.
            TimeSpan nonBlankCurrentTime = inputStream.CurrentTime;

            bool startOver = true;
            while (true)
            {
                byte[] buffer = new byte[1024];
                int bytesRead = inputStream.Read(buffer, 0, buffer.Length);
                if (bytesRead == 0)
                {
                    // startOver stays true only while no pass has found a nonzero sample. Once one
                    // is found, reaching the end of data ends the search.
                    if (startOver)
                    {
                        // The pre-increment makes the second pass start 2 × PlayingTime from the
                        // end, the third 3 ×, and so on: 190 s, then 185 s, for a 200 s file with
                        // PlayingTime 5.
                        inputStream.CurrentTime = inputStream.TotalTime - TimeSpan.FromSeconds(Settings.Default.PlayingTime * ++offset);
                        // The search gives up once the reader's position after this seek is no
                        // longer past zero.
                        if (inputStream.CurrentTime > TimeSpan.Zero)
                        {
                            continue;
                        }
                    }
                    break;
                }

                for (int index = 0; index < bytesRead; index += 2)
                {
                    if (BitConverter.ToInt16(buffer, index) != 0)
                    {
                        // The break leaves only the sample loop; reading continues, so a later
                        // nonzero block moves this time further on. Example: a last hit in the
                        // block ending at 198.4 s of a 200 s file gives EndSeconds 1.6.
                        nonBlankCurrentTime = inputStream.CurrentTime;
                        startOver = false;
                        break;
                    }
                }
            }

            TimeSpan length = inputStream.TotalTime - nonBlankCurrentTime;

            EndSeconds = length.TotalSeconds;
        }

        /// <summary>
        /// Runs its body once and releases the reader and player. Setting Loaded to false then
        /// notifies the viewer, which clears its columns and, with GetReader now null, draws only
        /// the axes.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            if (inputStream != null)
            {
                inputStream.Dispose();
            }
            if (outputDevice != null)
            {
                outputDevice.Dispose();
            }
            Loaded = false;
        }

        /// <summary>
        /// Reaching the end of the stream stops the player and raises this event. StopPlaying then
        /// clears the flags and stops the timer.
        /// </summary>
        void outputDevice_PlaybackStopped(object sender, PlaybackStoppedEventArgs e)
        {
            StopPlaying();
        }
    }
}
