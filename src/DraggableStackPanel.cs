/*
 * Stack panel that the user can drag with the left mouse button by updating a TranslateTransform.
 * Right-clicks are forwarded to the rightclicktrigger delegate. Left-button down records the
 * pointer position and captures the mouse. Each move then shifts the panel by the pointer's travel
 * plus the offset saved at the previous release, and release stores the new offset. The panel only
 * moves while the main window's simulation is not running. moveToPoint places the panel directly
 * and sets the saved offset, so a later drag continues from there.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using System.Windows.Media;

namespace RibbonTest
{
    public class DraggableStackPanel : StackPanel
    {
        /// <summary>
        /// Set on left-button down even while a simulation runs; Control_MouseMove then ignores the
        /// moves.
        /// </summary>
        protected bool isDragging;
        private Point clickPosition;
        /// <summary>
        /// Offset of the transform at the last release or moveToPoint; each new drag adds it, so
        /// movement is cumulative.
        /// </summary>
        private double prevX;
        private double prevY;
        private double windowW;
        private double windowH;
        public Point currentPosition;
        public Action rightclicktrigger;

        public DraggableStackPanel()
        {
            MouseLeftButtonDown += Control_MouseLeftButtonDown;
            MouseLeftButtonUp += Control_MouseLeftButtonUp;
            MouseMove += Control_MouseMove;
            MouseRightButtonDown += Control_MouseRightButtonDown;
        }

        /// <summary>
        /// Throws if rightclicktrigger has no handler attached.
        /// </summary>
        private void Control_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            rightclicktrigger();
        }

        private void Control_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            isDragging = true;
            clickPosition = (e.GetPosition(this.Parent as UIElement));
            // Capture keeps move and up events arriving even when the pointer leaves the panel.
            this.CaptureMouse();
            // Drag limits use these fixed bounds rather than the parent's actual size.
            windowH = 927;
            windowW = 1887;
        }

        private void Control_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            isDragging = false;
            TranslateTransform transform = this.RenderTransform as TranslateTransform;
            if(transform != null)
            {
                prevX = transform.X;
                prevY = transform.Y;
            }
            this.ReleaseMouseCapture();
        }

        private void Control_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                if (!(Application.Current.MainWindow as MainWindow).simulationRunning)
                {
                    currentPosition = e.GetPosition((this.Parent as UIElement));
                    TranslateTransform transform = this.RenderTransform as TranslateTransform;
                    if (transform == null)
                    {
                        transform = new TranslateTransform();
                        this.RenderTransform = transform;
                    }
                    // Each axis updates only while the pointer is more than 30 units inside the
                    // bounds; outside, that axis keeps its last value. For example, a click at X
                    // 100 with a saved offset of 20 and the pointer now at 150 gives transform.X
                    // 70.
                    if ((currentPosition.X > 30) && (currentPosition.X < windowW - 30))
                    {
                        // The stored offset is added whatever its sign, so a panel left at a
                        // negative offset continues from there.
                        transform.X = currentPosition.X - clickPosition.X + prevX;
                    }
                    if ((currentPosition.Y > 30) && (currentPosition.Y < windowH - 30))
                    {
                        transform.Y = currentPosition.Y - clickPosition.Y + prevY;

                    }
                }
            }
        }

        public void moveToPoint(double posx, double posy)
        {
            TranslateTransform transform = this.RenderTransform as TranslateTransform;
            if (transform == null)
            {
                transform = new TranslateTransform();
                this.RenderTransform = transform;
            }
            transform.X = posx;
            transform.Y = posy;
            // Keeping the saved offset in step means the next drag starts from this position
            // instead of jumping back.
            prevX = posx;
            prevY = posy;
            currentPosition.X = posx;
            currentPosition.Y = posy;
        }
    }
}
