/*
 * Implements a board cell control whose look is spread over elements loaded from markup: a shaded
 * ellipse for the foreground color, a rectangle shown only for non-white backgrounds, and an image
 * whose visibility doubles as the bonus flag. Colors are also cached in fields so Clone can
 * rebuild an equal cell at the same canvas position. InitializeComponent must run before any
 * setter, since the element fields stay null until it looks them up.
 */
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Microsoft.Phone.Shell;

namespace Crashdown
{
    public class Cell : UserControl
    {
        /// <summary>
        /// These hold the last colors passed to SetBackground and SetForeground, because the
        /// brushes cannot be read back as plain colors, and Clone and GetBackground rely on them.
        /// </summary>
        private Color backgroundColor;
        private Color foregroundColor;

        internal Grid RootGrid;
        internal Rectangle BackgroundRect;
        internal Ellipse OutlineEllipse;
        internal Ellipse ColorEllipse;
        internal Image BonusImage;
        private bool _contentLoaded;
        
        public Cell()
        {
            InitializeComponent();
            
            // Initialize the ellipse fill.
            ColorEllipse.Fill = MakeBrush(Colors.White);
        }

        public void InitializeComponent()
        {
            if (_contentLoaded)
            {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/Crashdown;component/Cell.xaml", System.UriKind.Relative));
            this.RootGrid = ((System.Windows.Controls.Grid)(this.FindName("RootGrid")));
            this.BackgroundRect = ((System.Windows.Shapes.Rectangle)(this.FindName("ImageGrid")));
            this.OutlineEllipse = ((System.Windows.Shapes.Ellipse)(this.FindName("OutlineEllipse")));
            this.ColorEllipse = ((System.Windows.Shapes.Ellipse)(this.FindName("ColorEllipse")));
            this.BonusImage = ((System.Windows.Controls.Image)(this.FindName("BonusImage")));
        }

        // Set the color of the ellipse.
        public void SetForeground(Color color)
        {
            ColorEllipse.Fill = MakeBrush(color);
            foregroundColor = color;
        }
        
        public void SetBonus()
        {
            BonusImage.Visibility = Visibility.Visible;
        }

        public bool GetBonus()
        {
            // There is no separate flag, so the image's visibility is the bonus state.
            return BonusImage.Visibility == Visibility.Visible;
        }

        public Cell Clone()
        {
            Cell cell = new Cell();

            cell.Width = this.Width;
            cell.Height = this.Height;
            
            // Replaying the cached colors through the setters also restores whether the background
            // rectangle is shown.
            cell.SetBackground(this.backgroundColor);

            cell.SetForeground(this.foregroundColor);
            
            // Canvas.Left and Canvas.Top are attached properties, so they are copied through
            // GetValue and SetValue.
            cell.SetValue(Canvas.LeftProperty, this.GetValue(Canvas.LeftProperty));
            cell.SetValue(Canvas.TopProperty, this.GetValue(Canvas.TopProperty));

            return cell;
        }

        // Set the color of the background.
        public void SetBackground(Color color)
        {
            // White means no background, so the rectangle is collapsed instead of painted, but
            // white is still stored so GetBackground and Clone report it.
            if (color != Colors.White)
            {
              BackgroundRect.Visibility = Visibility.Visible;
              BackgroundRect.Fill = new SolidColorBrush(color);
            }
            else
            {
              BackgroundRect.Visibility = Visibility.Collapsed;
            }
            backgroundColor = color;
        }

        public Color GetBackground()
        {
            return backgroundColor;
        }

        // Create a radial gradient brush for the given color.
        private RadialGradientBrush MakeBrush(Color color)
        {
            RadialGradientBrush brush = new RadialGradientBrush();
            // Origin and center at (0.3, 0.3) of the ellipse's bounds put the highlight toward the
            // upper left, and with radius 1, white at offset 0 fades to the color by 0.7, leaving
            // a solid outer band up to 1.0.
            brush.GradientOrigin = new Point(0.3, 0.3);
            brush.Center = new Point(0.3, 0.3);
            brush.RadiusX = 1;
            brush.RadiusY = 1;

            brush.GradientStops.Add(new GradientStop() { Color = Color.FromArgb(255, 255, 255, 255), Offset = 0.0 });
            brush.GradientStops.Add(new GradientStop() { Color = color, Offset = 0.7 });
            brush.GradientStops.Add(new GradientStop() { Color = color, Offset = 1.0 });

            return brush;
        }

        public void SetMargin(double margin)
        {
            this.ColorEllipse.Margin = new Thickness(margin);
        }

        public Storyboard Storyboard { get; set; }

        internal static void AddCompletedHandler(Storyboard storyboard, EventHandler handler, int key1, int key2)
        {
            storyboard.Completed += handler;
        }

        internal static IsolatedStorageSettings GetAppSettings(int key1, int key2)
        {
            return IsolatedStorageSettings.ApplicationSettings;
        }

        internal static PhoneApplicationService GetApplicationService(int key1, int key2)
        {
            return PhoneApplicationService.Current;
        }

        internal static TimelineCollection GetChildren(Storyboard storyboard, int key1, int key2)
        {
            return storyboard.Children;
        }
    }
}
