/*
 * Implements a window that lives inside a Canvas, as a headered content control. Its position is
 * held in the LeftOffset and TopOffset properties and its size in Width and Height. When a
 * template is applied, up to nine named Thumb parts are looked up and wired. The title thumb moves
 * the window, the other eight resize it from an edge or corner, and all of them toggle IsDragging
 * through the shared start and completion handlers. Every resize handler works out a proposed
 * offset and size and passes it to ApplayNewSize, which enforces a 150 by 130 minimum. Focus or a
 * mouse press marks the window active, and a separate move path driven by mouse events keeps its
 * own drag state in private fields.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace Mitevik.Base.Control
{
    public class ApplicationWindow : HeaderedContentControl
    {
        /// <summary>
        /// True between a thumb's DragStarted and DragCompleted. The wrapper's setter is private,
        /// and the shared thumb start and completion handlers are what toggle it.
        /// </summary>
        public static readonly DependencyProperty IsDraggingProperty = DependencyProperty.Register("IsDragging", typeof(bool), typeof(ApplicationWindow), new UIPropertyMetadata(false));
        /// <summary>
        /// Horizontal position. The title-thumb move handler clamps it between 0 and the enclosing
        /// Canvas width minus 50, while the resize handlers and the mouse move path write it
        /// without that clamp.
        /// </summary>
        public static readonly DependencyProperty LeftOffsetProperty = DependencyProperty.Register("LeftOffset", typeof(double), typeof(ApplicationWindow), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty TopOffsetProperty = DependencyProperty.Register("TopOffset", typeof(double), typeof(ApplicationWindow), new UIPropertyMetadata(0.0));
        public static readonly DependencyProperty IsResizableProperty = DependencyProperty.Register("IsResizable", typeof(bool), typeof(ApplicationWindow), new UIPropertyMetadata(true));
        /// <summary>
        /// Set to true by the focus and mouse-down overrides below; nothing in this class sets it
        /// back to false.
        /// </summary>
        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register("IsActive", typeof(bool), typeof(ApplicationWindow), new UIPropertyMetadata(false));

        /// <summary>
        /// Drag state for the mouse-handler move path further down, separate from the Thumb-driven
        /// IsDragging property. dragStartPoint holds the last pointer position relative to the
        /// nearest Grid ancestor and moves forward after each move.
        /// </summary>
        bool isDragging;
        Point dragStartPoint;

        /// <summary>
        /// Template parts found in OnApplyTemplate, kept so their handlers can be removed when the
        /// template is replaced. Any of them is null when the template lacks that named part.
        /// </summary>
        Thumb titleThumb;
        Thumb topThumb;
        Thumb rightThumb;
        Thumb leftThumb;
        Thumb bottomThumb;
        Thumb rightTopThumb;
        Thumb leftTopThumb;
        Thumb leftBottomThumb;
        Thumb rightBottomThumb;

        public ApplicationWindow()
        {

        }

        public bool IsDragging
        {
            get => (bool)GetValue(IsDraggingProperty);
            private set => SetValue(IsDraggingProperty, value);
        }

        public double LeftOffset
        {
            get => (double)GetValue(LeftOffsetProperty);
            set => SetValue(LeftOffsetProperty, value);
        }

        public double TopOffset
        {
            get => (double)GetValue(TopOffsetProperty);
            set => SetValue(TopOffsetProperty, value);
        }

        public bool IsResizable
        {
            get => (bool)GetValue(IsResizableProperty);
            set => SetValue(IsResizableProperty, value);
        }

        public bool IsActive
        {
            get => (bool)GetValue(IsActiveProperty);
            set => SetValue(IsActiveProperty, value);
        }

        protected override void OnPreviewGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            ActivateWindow();
        }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            ActivateWindow();
        }

        /// <summary>
        /// Preview events tunnel from this control down to its children before they handle the
        /// press, so clicking an inner control that handles the event still activates the window.
        /// </summary>
        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            ActivateWindow();
        }

        /// <summary>
        /// Checks first so repeated focus changes and clicks don't assign the property again.
        /// </summary>
        private void ActivateWindow()
        {
            if (!IsActive)
                IsActive = true;
        }

        /// <summary>
        /// Detaching first unhooks and drops the thumbs from any previous template. A re-applied
        /// template then leaves no handlers on old parts and never attaches the same handler twice.
        /// The new parts are looked up only after the base call.
        /// </summary>
        public override void OnApplyTemplate()
        {
            DeattachThumbs();
            base.OnApplyTemplate();
            AttachThumbs();
        }

        /// <summary>
        /// Each block removes the same three handlers that AttachThumbs added to that thumb and
        /// then clears the field, so the two methods must stay paired when a thumb is added or
        /// removed.
        /// </summary>
        private void DeattachThumbs()
        {
            if (titleThumb != null)
            {
                titleThumb.DragDelta -= OnMoveDragDelta;
                titleThumb.DragStarted -= OnDragStarted;
                titleThumb.DragCompleted -= OnDragCompleted;
                titleThumb = null;
            }

            if (topThumb != null)
            {
                topThumb.DragDelta -= OnResizeTDragDelta;
                topThumb.DragStarted -= OnDragStarted;
                topThumb.DragCompleted -= OnDragCompleted;
                topThumb = null;
            }

            if (rightThumb != null)
            {
                rightThumb.DragDelta -= OnResizeRDragDelta;
                rightThumb.DragStarted -= OnDragStarted;
                rightThumb.DragCompleted -= OnDragCompleted;
                rightThumb = null;
            }

            if (leftThumb != null)
            {
                leftThumb.DragDelta -= OnResizeLDragDelta;
                leftThumb.DragStarted -= OnDragStarted;
                leftThumb.DragCompleted -= OnDragCompleted;
                leftThumb = null;
            }

            if (bottomThumb != null)
            {
                bottomThumb.DragDelta -= OnResizeBDragDelta;
                bottomThumb.DragStarted -= OnDragStarted;
                bottomThumb.DragCompleted -= OnDragCompleted;
                bottomThumb = null;
            }

            if (rightTopThumb != null)
            {
                rightTopThumb.DragDelta -= OnResizeRTDragDelta;
                rightTopThumb.DragStarted -= OnDragStarted;
                rightTopThumb.DragCompleted -= OnDragCompleted;
                rightTopThumb = null;
            }

            if (leftTopThumb != null)
            {
                leftTopThumb.DragDelta -= OnResizeLTDragDelta;
                leftTopThumb.DragStarted -= OnDragStarted;
                leftTopThumb.DragCompleted -= OnDragCompleted;
                leftTopThumb = null;
            }

            if (leftBottomThumb != null)
            {
                leftBottomThumb.DragDelta -= OnResizeLBDragDelta;
                leftBottomThumb.DragStarted -= OnDragStarted;
                leftBottomThumb.DragCompleted -= OnDragCompleted;
                leftBottomThumb = null;
            }

            if (rightBottomThumb != null)
            {
                rightBottomThumb.DragDelta -= OnResizeRBDragDelta;
                rightBottomThumb.DragStarted -= OnDragStarted;
                rightBottomThumb.DragCompleted -= OnDragCompleted;
                rightBottomThumb = null;
            }
        }

        /// <summary>
        /// Each named part is fetched with an as-cast, so a missing part, or one of another type,
        /// yields null and is skipped. A template can therefore supply any subset of the nine
        /// thumbs. Every thumb shares the drag start and completion handlers but has its own delta
        /// handler.
        /// </summary>
        private void AttachThumbs()
        {
            titleThumb = GetTemplateChild("PART_TitleThumb") as Thumb;
            if (titleThumb != null)
            {
                titleThumb.DragDelta += OnMoveDragDelta;
                titleThumb.DragStarted += OnDragStarted;
                titleThumb.DragCompleted += OnDragCompleted;
            }

            topThumb = GetTemplateChild("PART_TopThumb") as Thumb;
            if (topThumb != null)
            {
                topThumb.DragDelta += OnResizeTDragDelta;
                topThumb.DragStarted += OnDragStarted;
                topThumb.DragCompleted += OnDragCompleted;
            }

            rightThumb = GetTemplateChild("PART_RightThumb") as Thumb;
            if (rightThumb != null)
            {
                rightThumb.DragDelta += OnResizeRDragDelta;
                rightThumb.DragStarted += OnDragStarted;
                rightThumb.DragCompleted += OnDragCompleted;
            }

            leftThumb = GetTemplateChild("PART_LeftThumb") as Thumb;
            if (leftThumb != null)
            {
                leftThumb.DragDelta += OnResizeLDragDelta;
                leftThumb.DragStarted += OnDragStarted;
                leftThumb.DragCompleted += OnDragCompleted;
            }

            bottomThumb = GetTemplateChild("PART_BottomThumb") as Thumb;
            if (bottomThumb != null)
            {
                bottomThumb.DragDelta += OnResizeBDragDelta;
                bottomThumb.DragStarted += OnDragStarted;
                bottomThumb.DragCompleted += OnDragCompleted;
            }

            rightTopThumb = GetTemplateChild("PART_RightTopThumb") as Thumb;
            if (rightTopThumb != null)
            {
                rightTopThumb.DragDelta += OnResizeRTDragDelta;
                rightTopThumb.DragStarted += OnDragStarted;
                rightTopThumb.DragCompleted += OnDragCompleted;
            }

            leftTopThumb = GetTemplateChild("PART_LeftTopThumb") as Thumb;
            if (leftTopThumb != null)
            {
                leftTopThumb.DragDelta += OnResizeLTDragDelta;
                leftTopThumb.DragStarted += OnDragStarted;
                leftTopThumb.DragCompleted += OnDragCompleted;
            }

            leftBottomThumb = GetTemplateChild("PART_LeftBottomThumb") as Thumb;
            if (leftBottomThumb != null)
            {
                leftBottomThumb.DragDelta += OnResizeLBDragDelta;
                leftBottomThumb.DragStarted += OnDragStarted;
                leftBottomThumb.DragCompleted += OnDragCompleted;
            }

            rightBottomThumb = GetTemplateChild("PART_RightBottomThumb") as Thumb;
            if (rightBottomThumb != null)
            {
                rightBottomThumb.DragDelta += OnResizeRBDragDelta;
                rightBottomThumb.DragStarted += OnDragStarted;
                rightBottomThumb.DragCompleted += OnDragCompleted;
            }
        }

        public void OnDragStarted(object sender, DragStartedEventArgs e)
        {
            IsDragging = true;
        }

        public void OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            IsDragging = false;
        }

        /// <summary>
        /// Moves the window by the thumb delta and clamps each offset between 0 and the canvas size
        /// minus 50. Example: with a canvas width of 800, LeftOffset 740 and HorizontalChange +30
        /// give 770, which is not below 750, so LeftOffset becomes 750. LeftOffset 10 with a change
        /// of -25 gives -15, which clamps to 0.
        /// </summary>
        public void OnMoveDragDelta(object sender, DragDeltaEventArgs e)
        {
            var newLeftOffset = LeftOffset + e.HorizontalChange;
            var newTopOffset = TopOffset + e.VerticalChange;

            // The search starts at this control itself and walks up the visual tree; the Canvas it
            // finds supplies the width and height used for clamping.
            var containerAsCanvas = this.FindAncestor<Canvas>(this);

            if (newLeftOffset < containerAsCanvas.ActualWidth - 50)
            {
                LeftOffset = newLeftOffset < 0 ? 0 : newLeftOffset;
            }
            else
            {
                LeftOffset = containerAsCanvas.ActualWidth - 50;
            }

            if (newTopOffset < containerAsCanvas.ActualHeight - 50)
            {
                TopOffset = newTopOffset < 0 ? 0 : newTopOffset;
            }
            else
            {
                TopOffset = containerAsCanvas.ActualHeight - 50;
            }
        }

        /// <summary>
        /// Top-right corner: TopOffset moves by the vertical change and Height shrinks by the same
        /// amount, so the bottom edge stays put, while the horizontal change only grows or shrinks
        /// Width.
        /// </summary>
        public void OnResizeRTDragDelta(object sender, DragDeltaEventArgs e)
        {
            var newTopOffset = TopOffset + e.VerticalChange;
            var newWidth = Width + e.HorizontalChange;
            var newHeight = Height - e.VerticalChange;

            ApplayNewSize(LeftOffset, newTopOffset, newWidth, newHeight);
        }

        /// <summary>
        /// Example: TopOffset 100, Height 200 and VerticalChange -10 propose TopOffset 90 and
        /// Height 210, which keeps the bottom edge at 300.
        /// </summary>
        public void OnResizeTDragDelta(object sender, DragDeltaEventArgs e)
        {
            var newTopOffset = TopOffset + e.VerticalChange;
            var newHeight = Height - e.VerticalChange;

            ApplayNewSize(LeftOffset, newTopOffset, Width, newHeight);
        }

        /// <summary>
        /// Top-left corner: both the left and top edges move, and each offset change is balanced by
        /// an equal and opposite size change.
        /// </summary>
        public void OnResizeLTDragDelta(object sender, DragDeltaEventArgs e)
        {
            var newTopOffset = TopOffset + e.VerticalChange;
            var newLeftOffset = LeftOffset + e.HorizontalChange;
            var newWidth = Width - e.HorizontalChange;
            var newHeight = Height - e.VerticalChange;

            ApplayNewSize(newLeftOffset, newTopOffset, newWidth, newHeight);
        }

        /// <summary>
        /// Left edge: the offset moves with the pointer and Width changes the other way, so the
        /// right edge stays fixed unless the minimum width is reached.
        /// </summary>
        public void OnResizeLDragDelta(object sender, DragDeltaEventArgs e)
        {
            var newLeftOffset = LeftOffset + e.HorizontalChange;
            var newWidth = Width - e.HorizontalChange;

            ApplayNewSize(newLeftOffset, TopOffset, newWidth, Height);
        }

        /// <summary>
        /// The right, bottom and bottom-right handles pass the current offsets unchanged and only
        /// change the size.
        /// </summary>
        public void OnResizeRDragDelta(object sender, DragDeltaEventArgs e)
        {
            var newWidth = Width + e.HorizontalChange;

            ApplayNewSize(LeftOffset, TopOffset, newWidth, Height);
        }

        public void OnResizeBDragDelta(object sender, DragDeltaEventArgs e)
        {
            var newHeight = Height + e.VerticalChange;

            ApplayNewSize(LeftOffset, TopOffset, Width, newHeight);
        }

        /// <summary>
        /// Bottom-left corner: the left edge moves with its offset, while the bottom edge only
        /// changes Height.
        /// </summary>
        public void OnResizeLBDragDelta(object sender, DragDeltaEventArgs e)
        {
            var newLeftOffset = LeftOffset + e.HorizontalChange;
            var newWidth = Width - e.HorizontalChange;
            var newHeight = Height + e.VerticalChange;

            ApplayNewSize(newLeftOffset, TopOffset, newWidth, newHeight);
        }

        public void OnResizeRBDragDelta(object sender, DragDeltaEventArgs e)
        {
            var newWidth = Width + e.HorizontalChange;
            var newHeight = Height + e.VerticalChange;

            ApplayNewSize(LeftOffset, TopOffset, newWidth, newHeight);
        }

        /// <summary>
        /// Applies a proposed offset and size, clamping Width to at least 150 and Height to at
        /// least 130. An offset is taken only when its own dimension stays at or above the minimum,
        /// so a left or top edge stops moving once the window reaches minimum size. Example:
        /// LeftOffset 100, Width 160 and a left-edge HorizontalChange of +20 propose LeftOffset 120
        /// and Width 140. Since 140 is under 150, LeftOffset stays 100 and Width becomes 150.
        /// </summary>
        private void ApplayNewSize(double newLeftOffset, double newTopOffset, double newWidth, double newHeight)
        {
            if (newWidth >= 150)
                LeftOffset = newLeftOffset;

            if (newHeight >= 130)
                TopOffset = newTopOffset;

            Width = newWidth < 150 ? 150 : newWidth;
            Height = newHeight < 130 ? 130 : newHeight;
        }

        /// <summary>
        /// Returns obj itself when it is already a T. Otherwise it recurses through
        /// VisualTreeHelper.GetParent until it finds a T, or returns null once there is no parent
        /// left.
        /// </summary>
        protected T FindAncestor<T>(DependencyObject obj) where T : DependencyObject
        {
            if (obj is T)
                return obj as T;

            var parent = System.Windows.Media.VisualTreeHelper.GetParent(obj);

            if (parent != null)
            {
                return FindAncestor<T>(parent);
            }

            return null;
        }

        /// <summary>
        /// Records the pointer position relative to the nearest Grid ancestor; later moves are
        /// measured from this point.
        /// </summary>
        public void StartDragHandler(object sender, MouseButtonEventArgs e)
        {
            isDragging = true;
            dragStartPoint = e.GetPosition(this.FindAncestor<Grid>(this));
        }

        public void StopDragHandler(object sender, MouseButtonEventArgs e)
        {
            isDragging = false;
        }

        /// <summary>
        /// Adds the pointer movement since the last event to the offsets, then advances the start
        /// point, so each event applies only its own increment. Example: a start of (100,50) and a
        /// pointer at (110,45) add 10 to LeftOffset and -5 to TopOffset. This path applies no
        /// canvas clamping and no minimums.
        /// </summary>
        public void DragHandler(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                Point newDragPoint = e.GetPosition(this.FindAncestor<Grid>(this));
                this.LeftOffset += newDragPoint.X - dragStartPoint.X;
                this.TopOffset += newDragPoint.Y - dragStartPoint.Y;
                dragStartPoint = newDragPoint;
            }
        }
    }
}
