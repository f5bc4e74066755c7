/*
 * Extends the stock slider for a media timeline by finding the thumb, the large-change repeat
 * buttons, the buffering RangedBar and the track and tooltip parts in its template, then
 * forwarding their interactions as its own events. OnApplyTemplate is the hub. It pushes the
 * stored buffering sizer into the RangedBar and reapplies ReadOnly to the parts. When snapping is
 * on, it also wires presses so a click jumps Value to the pointer. Positions map linearly between
 * pixel X and the range 0 to Maximum, read as seconds, and the tooltip shows that value as hours,
 * minutes and seconds.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace PlayerOOB.UI
{    
    public class SliderEx : Slider
    {
        /// <summary>
        /// Holds the buffering sizer until the template supplies the RangedBar; OnApplyTemplate
        /// hands it over, so a sizer set before the template still takes effect.
        /// </summary>
        private RangedBar.IRangedBarSizer RangedBarSizer = new RangedBar.RangedBarNoSizer();

        public SliderEx()
        {
        }

        #region Dependency properties

        /// <summary>
        /// The three protected properties hold template parts found in OnApplyTemplate and are null
        /// until then, which is why the ReadOnly callback checks each one.
        /// </summary>
        protected static readonly DependencyProperty HorizontalThumbElementProperty =
            DependencyProperty.Register("HorizontalThumbElement",
                                        typeof (Thumb),
                                        typeof (SliderEx),
                                        null);

        protected static readonly DependencyProperty DecreaseRepeatButtonElementProperty =
            DependencyProperty.Register("DecreaseRepeatButtonElement",
                                        typeof (RepeatButton),
                                        typeof (SliderEx),
                                        null);

        protected static readonly DependencyProperty IncreaseRepeatButtonElementProperty =
            DependencyProperty.Register("IncreaseRepeatButtonElement",
                                        typeof (RepeatButton),
                                        typeof (SliderEx),
                                        null);

        /// <summary>
        /// Changing ReadOnly enables or disables the thumb and both repeat buttons through
        /// OnChangeReadOnly.
        /// </summary>
        public static readonly DependencyProperty ReadOnlyProperty =
            DependencyProperty.Register("ReadOnly",
                                        typeof (bool),
                                        typeof (SliderEx),
                                        new PropertyMetadata(OnChangeReadOnly));

        /// <summary>
        /// Read in OnApplyTemplate to decide whether the tracks get snap handlers or are collapsed,
        /// and again on each press and Click to choose between snapping and the plain click events.
        /// </summary>
        public static readonly DependencyProperty IsSnapToTickEnabledProperty =
            DependencyProperty.Register("IsSnapToTickEnabled",
                                        typeof (bool),
                                        typeof (SliderEx),
                                        null);

        /// <summary>
        /// Checked inside each tooltip handler, so toggling it takes effect at once; when false,
        /// the tooltip stays collapsed after the template is applied.
        /// </summary>
        public static readonly DependencyProperty IsSnapToolTipEnabledProperty =
            DependencyProperty.Register("IsSnapToolTipEnabled",
                                        typeof (bool),
                                        typeof (SliderEx),
                                        null);

        #endregion

        #region Properties

        #region protected
        protected Thumb HorizontalThumbElement
        {
            get { return (Thumb) GetValue(HorizontalThumbElementProperty); }
            set { SetValue(HorizontalThumbElementProperty, value); }
        }

        protected RepeatButton DecreaseRepeatButtonElement
        {
            get { return (RepeatButton) GetValue(DecreaseRepeatButtonElementProperty); }
            set { SetValue(DecreaseRepeatButtonElementProperty, value); }
        }

        protected RepeatButton IncreaseRepeatButtonElement
        {
            get { return (RepeatButton) GetValue(IncreaseRepeatButtonElementProperty); }
            set { SetValue(IncreaseRepeatButtonElementProperty, value); }
        }
        #endregion

        #region Public
        public bool ReadOnly
        {
            get { return (bool) GetValue(ReadOnlyProperty); }
            set { SetValue(ReadOnlyProperty, value); }
        }

        /// <summary>
        /// Disables each part that has been found. Parts are null before the template is applied,
        /// so OnApplyTemplate sets IsEnabled again from ReadOnly.
        /// </summary>
        private static void OnChangeReadOnly(DependencyObject o, DependencyPropertyChangedEventArgs e)
        {
            //på kontrollerne der kommer null, vi forvætes at have et template})
            var sliderEx = (SliderEx) o;

            if (sliderEx.HorizontalThumbElement != null)
            {
                sliderEx.HorizontalThumbElement.IsEnabled = !((bool) e.NewValue);
            }

            if (sliderEx.IncreaseRepeatButtonElement != null)
            {
                sliderEx.IncreaseRepeatButtonElement.IsEnabled = !((bool) e.NewValue);
            }

            if (sliderEx.DecreaseRepeatButtonElement != null)
            {
                sliderEx.DecreaseRepeatButtonElement.IsEnabled = !((bool)e.NewValue);
            }
        }

        /// <summary>
        /// True from the thumb's DragStarted to its DragCompleted; both handlers set it before
        /// raising the forwarded event, so subscribers see the new state.
        /// </summary>
        public bool IsDraged { get; private set; }

        public bool IsSnapToTickEnabled
        {
            get { return (bool)GetValue(IsSnapToTickEnabledProperty); }
            set { SetValue(IsSnapToTickEnabledProperty, value); }
        }

        public bool IsSnapToolTipEnabled
        {
            get { return (bool) GetValue(IsSnapToolTipEnabledProperty); }
            set { SetValue(IsSnapToolTipEnabledProperty, value); }
        }

        /// <summary>
        /// The getter reads the sizer from the RangedBar named BufferingProgress, so it needs the
        /// template applied. The setter always stores the value in RangedBarSizer and passes it on
        /// only if that part exists yet.
        /// </summary>
        public RangedBar.IRangedBarSizer BufferingProgressSizer
        {
            get
            {
                var rangedBar = ((RangedBar) GetTemplateChild("BufferingProgress"));
                return rangedBar.Sizer;

            }
            set
            {
                var rangedBar = ((RangedBar) GetTemplateChild("BufferingProgress"));
                RangedBarSizer = value;
                if (rangedBar != null) rangedBar.Sizer = RangedBarSizer;

            }
        }
        #endregion

        #endregion


        #region Object overrides

        /// <summary>
        /// The stored sizer goes to the RangedBar first; parts are then looked up, handlers
        /// attached and ReadOnly reapplied. OnTemplateApplyed is raised last, so its subscribers
        /// find everything in place.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            BufferingProgressSizer = RangedBarSizer;

            // The thumb's Width becomes the RangedBar's ThumbSizeCorrection, the extra width its
            // resize adds back.
            HorizontalThumbElement = (Thumb) GetTemplateChild("HorizontalThumb");
            ((RangedBar) GetTemplateChild("BufferingProgress")).ThumbSizeCorrection = HorizontalThumbElement.Width;
            DecreaseRepeatButtonElement = (RepeatButton) GetTemplateChild("HorizontalTrackLargeChangeDecreaseRepeatButton");
            IncreaseRepeatButtonElement = (RepeatButton) GetTemplateChild("HorizontalTrackLargeChangeIncreaseRepeatButton");
            // Leaving the whole slider hides the tooltip, on top of the leave handlers on the
            // horizontal tracks.
            MouseLeave += OnThumbMouseLeaveTooltip;

            if (HorizontalThumbElement != null)
            {
                HorizontalThumbElement.DragStarted += HorizontalThumbElement_DragStarted;
                HorizontalThumbElement.DragDelta += HorizontalThumbElement_DragDelta;
                HorizontalThumbElement.DragCompleted += HorizontalThumbElement_DragCompleted;
            }

            //Tooltip
            FrameworkElement c = (FrameworkElement) GetTemplateChild("ToolTipContainer");
            // The tooltip starts hidden; only the enter and drag handlers make it visible.
            if (c != null)
            {
                c.Visibility = Visibility.Collapsed;
            }
            
            // In snap mode, a press on any track jumps Value to the pointer and mouse moves update
            // the tooltip; only the horizontal tracks show and hide it on enter and leave.
            if (IsSnapToTickEnabled)
            {
                //Left Track
                c = (FrameworkElement)GetTemplateChild("HorizontalLeftTrack");
                if (c != null)
                {
                    c.MouseLeftButtonDown += OnThumbMouseLeftButtonDown;
                    c.MouseMove += OnThumbMouseTooltip;
                    c.MouseEnter += OnThumbMouseEnterTooltip;
                    c.MouseLeave += OnThumbMouseLeaveTooltip;
                }
                //Right Track
                c = (FrameworkElement)GetTemplateChild("HorizontalRightTrack");
                if (c != null)
                {
                    c.MouseLeftButtonDown += OnThumbMouseLeftButtonDown;
                    c.MouseMove += OnThumbMouseTooltip;
                    c.MouseEnter += OnThumbMouseEnterTooltip;
                    c.MouseLeave += OnThumbMouseLeaveTooltip;
                }
                //Left Vertical
                c = (FrameworkElement)GetTemplateChild("VerticalLeftTrack");
                if (c != null)
                {
                    c.MouseLeftButtonDown += OnThumbMouseLeftButtonDown;
                    c.MouseMove += OnThumbMouseTooltip;
                }
                //Right Vertical
                c = (FrameworkElement)GetTemplateChild("VerticalRightTrack");
                if (c != null)
                {
                    c.MouseLeftButtonDown += OnThumbMouseLeftButtonDown;
                    c.MouseMove += OnThumbMouseTooltip;
                }
            }
            else
            {
                // Without snapping, the track overlays are collapsed instead of wired.
                c = (FrameworkElement)GetTemplateChild("HorizontalLeftTrack");
                if (c != null) c.Visibility = Visibility.Collapsed;

                c = (FrameworkElement)GetTemplateChild("HorizontalRightTrack");
                if (c != null) c.Visibility = Visibility.Collapsed;

                c = (FrameworkElement)GetTemplateChild("VerticalLeftTrack");
                if (c != null) c.Visibility = Visibility.Collapsed;

                c = (FrameworkElement)GetTemplateChild("VerticalRightTrack");
                if (c != null) c.Visibility = Visibility.Collapsed;
            }

            if (DecreaseRepeatButtonElement != null)
            {
                DecreaseRepeatButtonElement.Click += DecreaseRepeatButtonElement_Click;
                // A press on the large-change buttons also snaps to the click point; the button
                // marks the press handled, so the handler asks for handled presses too. The Click
                // handlers below then hold back DecreaseClick and IncreaseClick while snapping is
                // on, so one press raises only one action.
                DecreaseRepeatButtonElement.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnThumbMouseLeftButtonDown), true);
            }
            // The increase button gets the same Click forwarding and handled-press snap handler as
            // the decrease button.
            if(IncreaseRepeatButtonElement != null)
            {
                IncreaseRepeatButtonElement.Click += IncreaseRepeatButtonElement_Click;
                IncreaseRepeatButtonElement.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(OnThumbMouseLeftButtonDown), true);
            }

            //forzso setter de readonly
            if (HorizontalThumbElement != null)
            {
                // ReadOnly may have been set while the parts were still null and OnChangeReadOnly
                // found nothing, so its value is applied here.
                HorizontalThumbElement.IsEnabled = !ReadOnly;
            }
            if (IncreaseRepeatButtonElement != null)
            {
                IncreaseRepeatButtonElement.IsEnabled = !ReadOnly;
            }
            if (DecreaseRepeatButtonElement != null)
            {
                DecreaseRepeatButtonElement.IsEnabled = !ReadOnly;
            }

            if(OnTemplateApplyed != null) OnTemplateApplyed(this, new EventArgs());
        }

        #endregion

        #region Events and Handlers

        /// <summary>
        /// DragStarted and DragCompleted pass on the thumb's own events with the thumb as sender;
        /// DecreaseClick and IncreaseClick fire only when snapping is off.
        /// </summary>
        public event DragStartedEventHandler DragStarted;
        public event DragCompletedEventHandler DragCompleted;
        public event RoutedEventHandler DecreaseClick;
        public event RoutedEventHandler IncreaseClick;
        /// <summary>
        /// Raised after a snap press has moved Value, with the pressed track or button as sender.
        /// </summary>
        public event MouseButtonEventHandler SnapClick;
        public event EventHandler OnTemplateApplyed;

        #region EventTooltip
        /// <summary>
        /// Hides the tooltip when the pointer leaves a horizontal track or the slider.
        /// </summary>
        private void OnThumbMouseLeaveTooltip(object sender, MouseEventArgs e)
        {
            if (IsSnapToolTipEnabled)
            {
                Canvas container = (Canvas) GetTemplateChild("ToolTipContainer");
                if(container != null) container.Visibility = Visibility.Collapsed;
            }
        }
        private void OnThumbMouseEnterTooltip(object sender, MouseEventArgs e)
        {
            if (IsSnapToolTipEnabled)
            {
                Canvas container = (Canvas)GetTemplateChild("ToolTipContainer");
                if (container != null) container.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Maps the pointer's X within the slider so the thumb's center lines up with it: X equal
        /// to half the thumb width gives 0, and X equal to the slider width minus half the thumb
        /// width gives Maximum. With a 420-pixel slider, a 20-pixel thumb, Maximum 3600 and X =
        /// 210, (210 - 10) / 400 * 3600 = 1800.
        /// </summary>
        private void OnThumbMouseTooltip(object sender, MouseEventArgs e)
        {
            if (IsSnapToolTipEnabled)
            {
                //on edges
                Point MousePoint = e.GetPosition(this);
                double valTick = (MousePoint.X - HorizontalThumbElement.ActualWidth / 2) /
                                      (this.ActualWidth - HorizontalThumbElement.ActualWidth) * this.Maximum;
                //compruebo el limite
                if (valTick < 0) valTick = 0;
                // Clamping keeps pointer positions past either end within 0 to Maximum; the range
                // starts at 0, and Minimum is not used.
                if (valTick > this.Maximum) valTick = this.Maximum;

                //tooltip
                Canvas container = (Canvas)GetTemplateChild("ToolTipContainer");
                Grid wrapper = (Grid)GetTemplateChild("ToolTipWrapper");
                Label label = (Label)GetTemplateChild("ToolTipLabel");
                if (container != null)
                {
                    if (wrapper != null)
                    {
                        if (label != null)
                        {
                            // The wrapper follows the raw pointer X while the label shows the
                            // clamped value as seconds, so 1800 reads 00:30:00; hh is TimeSpan's
                            // hours within a day, so the days part of longer values is not shown.
                            Canvas.SetLeft(wrapper, MousePoint.X);
                            label.Content = TimeSpan.FromSeconds(valTick).ToString(@"hh\:mm\:ss");
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Uses the same pixel-to-value mapping as the tooltip and assigns Value directly, so a
        /// press on a wired track or repeat button jumps to the pointer.
        /// </summary>
        private void OnThumbMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (IsSnapToTickEnabled)
            {
                //on edges
                Point MousePoint = e.GetPosition(this);
                double valTick = (MousePoint.X - HorizontalThumbElement.ActualWidth / 2) /
                                      (this.ActualWidth - HorizontalThumbElement.ActualWidth) * this.Maximum;
                //compruebo el limite
                if (valTick < 0) valTick = 0;
                if (valTick > this.Maximum) valTick = this.Maximum;
                // If the value changes, assigning it raises the slider's ValueChanged before
                // SnapClick fires.
                this.Value = valTick;

                if(SnapClick != null) SnapClick(sender, e);
            }
        }
        #endregion

        /// <summary>
        /// Sets IsDraged before forwarding the event, then shows the tooltip for the drag.
        /// </summary>
        void HorizontalThumbElement_DragStarted(object sender, DragStartedEventArgs e)
        {
            IsDraged = true;
            if(DragStarted != null)
            {
                DragStarted(sender, e);
            }
            //show tooltip
            if (IsSnapToolTipEnabled)
            {
                Canvas container = (Canvas)GetTemplateChild("ToolTipContainer");
                if (container != null) container.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// During a drag the tooltip follows the thumb, not the pointer: devX inverts the pointer
        /// mapping to give the thumb's center. With Value 1800, Maximum 3600, a 420-pixel slider
        /// and a 20-pixel thumb, devX = 0.5 * 400 + 10 = 210.
        /// </summary>
        void HorizontalThumbElement_DragDelta(object sender, DragDeltaEventArgs e)
        {
            if (IsSnapToolTipEnabled)
            {
                //on edges
                double valTick = this.Value;
                double devX = (this.Value / this.Maximum) * (this.ActualWidth - HorizontalThumbElement.ActualWidth) + HorizontalThumbElement.ActualWidth/2;

                //compruebo el limite
                if (valTick < 0) valTick = this.Value;
                if (valTick > this.Maximum) valTick = this.Maximum;

                //tooltip
                Canvas container = (Canvas)GetTemplateChild("ToolTipContainer");
                Grid wrapper = (Grid)GetTemplateChild("ToolTipWrapper");
                Label label = (Label)GetTemplateChild("ToolTipLabel");
                if (container != null)
                {
                    if (wrapper != null)
                    {
                        if (label != null)
                        {
                            Canvas.SetLeft(wrapper, devX);
                            label.Content = TimeSpan.FromSeconds(valTick).ToString(@"hh\:mm\:ss");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Clears IsDraged before forwarding the event, then hides the tooltip.
        /// </summary>
        void HorizontalThumbElement_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            IsDraged = false;
            if(DragCompleted != null)
            {
                DragCompleted(sender, e);
            }

            if (IsSnapToolTipEnabled)
            {
                Canvas container = (Canvas)GetTemplateChild("ToolTipContainer");
                if (container != null) container.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// With snapping off, each Click is passed on as DecreaseClick; a repeat button keeps
        /// raising Click while held, so one hold can yield several events.
        /// </summary>
        void DecreaseRepeatButtonElement_Click(object sender, RoutedEventArgs e)
        {
            if (IsSnapToTickEnabled)
            {
                //caused by exceptions from button Tick download change
            } else if (DecreaseClick != null) DecreaseClick(sender, e);           
        }

        /// <summary>
        /// The same rule applies to the increase button and IncreaseClick.
        /// </summary>
        void IncreaseRepeatButtonElement_Click(object sender, RoutedEventArgs e)
        {
            if (IsSnapToTickEnabled)
            {
                //caused by exceptions from button Tick download change
            } else if (IncreaseClick != null) IncreaseClick(sender, e);          
        }
                


        #endregion
    }
}
