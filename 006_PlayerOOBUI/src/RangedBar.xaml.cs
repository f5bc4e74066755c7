/*
 * Draws a buffered range as two widths inside a layout root: an offset part up to the range start,
 * then a bar part spanning the range. A sizer supplies From and To as fractions of the full length
 * and raises Changed. The control listens, and on each change it queues a resize on its dispatcher
 * that turns the fractions into pixel widths of LayoutRoot. TimeSpanRangedBarSizer makes those
 * fractions from times measured against a fixed full duration. The zero-range sizer is the
 * default, so there is a handler to detach before a real sizer is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PlayerOOB.UI
{
    public partial class RangedBar : UserControl
    {
        #region Properties and DependencyProperties

        public double LayoutRootWidth
        {
            get { return (double) GetValue(LayoutRootWidthProperty); }
            set { SetValue(LayoutRootWidthProperty, value); }
        }

        public double OffsetSizeWidth
        {
            get { return (double) GetValue(OffsetSizeWidthProperty); }
            set { SetValue(OffsetSizeWidthProperty, value); }
        }

        public double BarSizeWidth
        {
            get { return (double) GetValue(BarSizeWidthProperty); }
            set { SetValue(BarSizeWidthProperty, value); }
        }

        public double ThumbSizeCorrection
        {
            get { return (double) GetValue(ThumbSizeCorrectionProperty); }
            set { SetValue(ThumbSizeCorrectionProperty, value); }
        }

        /// <summary>
        /// Moving the Changed handler from the old sizer to the new one keeps the bar subscribed
        /// once, even if the same sizer is set twice; nothing is resized until the new sizer raises
        /// Changed.
        /// </summary>
        public IRangedBarSizer Sizer
        {
            get { return _sizer; }
            set
            {
                _sizer.Changed -= _sizer_Changed; //eliminar el viejo
                _sizer = value;
                _sizer.Changed += _sizer_Changed;
            }
        }

        /// <summary>
        /// Changed may be raised on any thread, so the resize is queued through the dispatcher to
        /// touch visual parts on the UI thread; the sizer's From and To are read when the queued
        /// delegate runs, not when the event fired.
        /// </summary>
        private void _sizer_Changed(object sender, EventArgs e)
        {
            this.Dispatcher.BeginInvoke(delegate
                                            {
                                                var s = (IRangedBarSizer) sender;

                                                // Fractions become pixels against the layout root's
                                                // rendered width at that moment: with a 400-pixel
                                                // root, From 0.25 and To 0.5 give an offset of 100
                                                // and a bar of 100.
                                                double fromw = (s.From*
                                                                LayoutRoot.ActualWidth);
                                                double tow = (s.To - s.From)*
                                                             LayoutRoot.ActualWidth;

                                                // Math.Abs keeps both widths non-negative even if a
                                                // sizer reports negative or reversed fractions.
                                                BarOffset.Width = Math.Abs(fromw);
                                                // The correction that follows adds the thumb width
                                                // scaled by what remains after To, but only while
                                                // the bar plus that width is narrower than the root:
                                                // with a correction of 10 and the numbers above, 100
                                                // + 10 < 400, so the bar becomes 100 + 10 - 10 * 0.5
                                                // = 105.
                                                BarSize.Width = Math.Abs(tow);

                                                //Correction for fill all bar
                                                if (BarSize.Width + ThumbSizeCorrection <
                                                    LayoutRoot.ActualWidth)
                                                    BarSize.Width = BarSize.Width + ThumbSizeCorrection -
                                                                    (ThumbSizeCorrection*s.To);
                                            });
        }

        /// <summary>
        /// Starts with the zero-range sizer so the Sizer setter has something to detach from on its
        /// first call.
        /// </summary>
        private IRangedBarSizer _sizer = new RangedBarNoSizer();

        /// <summary>
        /// These four double dependency properties default to 0; ThumbSizeCorrection feeds the
        /// resize above, and SliderEx sets it from its thumb's Width.
        /// </summary>
        public static readonly DependencyProperty LayoutRootWidthProperty =
            DependencyProperty.Register("LayoutRootWidthProperty",
                                        typeof (double),
                                        typeof (RangedBar),
                                        new PropertyMetadata(0.0));

        public static readonly DependencyProperty OffsetSizeWidthProperty =
            DependencyProperty.Register("OffsetSizeWidthProperty",
                                        typeof (double),
                                        typeof (RangedBar),
                                        new PropertyMetadata(0.0));

        public static readonly DependencyProperty BarSizeWidthProperty =
            DependencyProperty.Register("BarSizeWidthProperty",
                                        typeof (double),
                                        typeof (RangedBar),
                                        new PropertyMetadata(0.0));

        public static readonly DependencyProperty ThumbSizeCorrectionProperty =
            DependencyProperty.Register("ThumbSizeCorrectionProperty",
                                        typeof (double),
                                        typeof (RangedBar),
                                        new PropertyMetadata(0.0));

        #endregion

        #region constructors

        public RangedBar()
        {
            InitializeComponent();
        }

        #endregion

        #region RangedBar structs and class

        /// <summary>
        /// Contract for a range source: From and To are fractions of the full length, and Changed
        /// tells listeners to read them again.
        /// </summary>
        public interface IRangedBarSizer
        {
            event EventHandler<EventArgs> Changed;
            double From { get; }
            double To { get; }
        }

        /// <summary>
        /// Fixed empty range: both ends are 0, and this class never raises Changed.
        /// </summary>
        internal class RangedBarNoSizer : IRangedBarSizer
        {
            #region IRangedBarSizer Members

            public event EventHandler<EventArgs> Changed;

            public double From
            {
                get { return 0; }
            }

            public double To
            {
                get { return 0; }
            }

            #endregion
        }

        public class TimeSpanRangedBarSizer : IRangedBarSizer
        {
            #region fields

            /// <summary>
            /// _lastFrom and _lastTo hold the last accepted times so ChangeFrom and ChangeTo can
            /// move one end while keeping the other.
            /// </summary>
            protected TimeSpan _fullSize;
            private TimeSpan _lastFrom;
            private TimeSpan _lastTo;

            #endregion

            #region IRangedBarSizer Members

            public event EventHandler<EventArgs> Changed;
            public double From { get; private set; }
            public double To { get; private set; }

            #endregion

            /// <summary>
            /// Both remembered ends start at zero, so a ChangeFrom with a non-negative time is
            /// ignored until ChangeTo sets an end above it: ChangeTo(30 s) becomes Change(0, 30 s)
            /// and is accepted.
            /// </summary>
            public TimeSpanRangedBarSizer(TimeSpan fullSize)
            {
                _fullSize = fullSize;
                _lastFrom = TimeSpan.FromSeconds(0);
                _lastTo = TimeSpan.FromSeconds(0);
            }

            /// <summary>
            /// If to is not after from, Change drops the pair, and the remembered ends keep
            /// TimeSpan's default of zero.
            /// </summary>
            public TimeSpanRangedBarSizer(TimeSpan fullSize, TimeSpan from, TimeSpan to)
            {
                _fullSize = fullSize;
                Change(from, to);
            }

            /// <summary>
            /// Only a strictly increasing pair is accepted; equal or reversed times leave From, To
            /// and the remembered ends untouched and raise no event. The ratios are set before
            /// Changed fires so handlers read the new values, while _lastFrom and _lastTo update
            /// only after the handlers return.
            /// </summary>
            public void Change(TimeSpan from, TimeSpan to)
            {
                if (to > from)
                {
                    From = Percentage(from, _fullSize);
                    To = Percentage(to, _fullSize);

                    //event
                    if (Changed != null) Changed(this, new EventArgs());

                    _lastFrom = from;
                    _lastTo = to;
                }
            }

            public void ChangeFrom(TimeSpan from)
            {
                Change(from, _lastTo);
            }

            public void ChangeTo(TimeSpan to)
            {
                Change(_lastFrom, to);
            }

            /// <summary>
            /// Ratio of seconds: with a 200-second full size, 50 seconds gives 0.25 and 100 seconds
            /// gives 0.5; times past the full size give ratios above 1.
            /// </summary>
            private static double Percentage(TimeSpan time, TimeSpan inTime)
            {
                return time.TotalSeconds/inTime.TotalSeconds;
            }
        }

        #endregion
    }
}
