/*
 * Draws two short stretches of waveform around the trim points. The left half of the control
 * covers the seconds after StartSeconds and the right half the seconds before the tail cut, each
 * about PlayingTime long. Each pixel column shows the lowest and highest 16-bit sample of one read
 * buffer. Columns are read through the view model's shared reader and cached until a view model
 * property other than the playing flags changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;


namespace JalbeTec.MP3Trim
{
    public class MyWaveViewer : FrameworkElement
    {
        readonly MainWindowViewModel viewModel;
        readonly Pen darkBluePen = new Pen(new SolidColorBrush(Color.FromRgb(128, 128, 255)), 1);
        readonly Pen greenPen = new Pen(new SolidColorBrush(Colors.DarkBlue), 1);
        /// <summary>
        /// Each entry holds the column's x position, then the minimum and maximum sample for that
        /// column.
        /// </summary>
        readonly List<Tuple<int, int, int>> RenderMinMax = new List<Tuple<int, int, int>>();

        public MyWaveViewer(MainWindowViewModel viewModel)
        {
            this.viewModel = viewModel;
            viewModel.PropertyChanged += viewModel_PropertyChanged;
            UseLayoutRounding = true;
            SetValue(RenderOptions.EdgeModeProperty, EdgeMode.Aliased);
        }

        void viewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property but the playing flags (Playing, PlayingStart, PlayingEnd) drops the
            // cached columns, so the next render reads the file again.
            if (!e.PropertyName.StartsWith("Playing", StringComparison.Ordinal))
            { 
                //Mark as needing re-render
                RenderMinMax.Clear();
                InvalidateVisual();
            }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            int midHeight = (int)Math.Round(ActualHeight / 2.0);
            //Horizontal Line
            drawingContext.DrawLine(greenPen, new Point(0, midHeight), new Point(ActualWidth, midHeight));

            int midWidth = (int)Math.Round(ActualWidth / 2.0);
            //Vertical Line
            drawingContext.DrawLine(greenPen, new Point(midWidth, 0), new Point(midWidth, ActualHeight));

            if (viewModel.GetReader() != null && RenderMinMax.Count == 0 && ActualWidth > 0)
            {
                //Only need twice the playing time... in whole sample frames, so every read ends on one
                int bufferLength = (int)Math.Floor(viewModel.GetReader().Length / viewModel.GetReader().TotalTime.TotalSeconds * Properties.Settings.Default.PlayingTime * 2 / ActualWidth);
                byte[] buffer = new byte[bufferLength - bufferLength % viewModel.GetReader().BlockAlign];
                viewModel.GetReader().CurrentTime = TimeSpan.FromSeconds(viewModel.StartSeconds);
                for (ushort index = 0; index < ActualWidth; index++)
                {
                    // The centre column stays empty and moves the reader to PlayingTime seconds
                    // before the tail cut, so the right half ends at the cut.
                    if (index == midWidth)
                    {
                        viewModel.GetReader().CurrentTime = viewModel.GetReader().TotalTime - TimeSpan.FromSeconds(Properties.Settings.Default.PlayingTime) - TimeSpan.FromSeconds(viewModel.EndSeconds);
                        continue;
                    }

                    // max starts at 0, so each column reaches at least the centre line;
                    // short.MinValue samples never lower min.
                    short min = 32767, max = 0;

                    int bytesRead = viewModel.GetReader().Read(buffer, 0, buffer.Length);
                    // At the end of the data the loop stops and leaves the remaining columns
                    // blank, including the whole right half if the left half ran out.
                    if (bytesRead == 0)
                    {
                        break;
                    }
                    for (int byteIndex = 0; byteIndex < bytesRead; byteIndex += 2)
                    {
                        short sample = BitConverter.ToInt16(buffer, byteIndex);
                        if (sample < min && sample != short.MinValue)
                        {
                            min = sample;
                        }
                        if (sample > max)
                        {
                            max = sample;
                        }
                    }

                    RenderMinMax.Add(new Tuple<int, int, int>(index, min, max));
                }
            }

            foreach (var minmax in RenderMinMax)
            {
                // Maps -32768..32767 to 0..1 of the height. Sample 0 lands at 32768 / 65535, just
                // past the middle, and negative values are drawn toward the top because y grows
                // downward.
                double minN = (minmax.Item2 - (double)short.MinValue) / ushort.MaxValue;
                double maxN = (minmax.Item3 - (double)short.MinValue) / ushort.MaxValue;
                drawingContext.DrawLine(darkBluePen, new Point(minmax.Item1, Math.Round(ActualHeight * minN)), new Point(minmax.Item1, Math.Round(ActualHeight * maxN)));
            }

            base.OnRender(drawingContext);
        }
    }
}
