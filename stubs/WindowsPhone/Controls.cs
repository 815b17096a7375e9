// Stand-in of the Windows Phone 7.1 Silverlight controls and shapes, not the real ones: no layout, no templates, no drawing.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public bool IsEnabled { get => Get(true); set => Set(value); }
    }

    public class ContentControl : Control
    {
        public object Content { get => Get<object>(); set => Set(Adopt(value)); }

        public override IEnumerable<UIElement> ChildElements() => Content is UIElement element ? new[] { element } : base.ChildElements();
    }

    public class UserControl : Control
    {
        public UIElement Content { get => Get<UIElement>(); set => Set(Adopt(value)); }

        public override IEnumerable<UIElement> ChildElements() => Content != null ? new[] { Content } : base.ChildElements();
    }

    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement owner;

        internal UIElementCollection(UIElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item) => base.InsertItem(index, owner.Adopt(item));
    }

    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get; }

        public override IEnumerable<UIElement> ChildElements() => Children;
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = new DependencyProperty("Canvas.Left", 0.0);

        public static readonly DependencyProperty TopProperty = new DependencyProperty("Canvas.Top", 0.0);
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get => Get<string>(); set => Set(value); }
    }

    public class Image : FrameworkElement
    {
    }

    public class ProgressBar : Control
    {
        public bool IsIndeterminate { get => Get<bool>(); set => Set(value); }
    }

    public class Button : ButtonBase
    {
    }

    public class HyperlinkButton : ButtonBase
    {
        public Uri NavigateUri { get => Get<Uri>(); set => Set(value); }

        internal override void OnClick()
        {
            base.OnClick();
            UIElement element = this;
            while (!(element is Page))
                element = element.Parent;
            ((Page)element).NavigationService.Navigate(NavigateUri);
        }
    }

    public class Page : UserControl
    {
        public NavigationService NavigationService { get; internal set; }

        protected internal virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        protected internal virtual void OnNavigatedFrom(NavigationEventArgs e)
        {
        }
    }

    public class Frame : ContentControl
    {
        private readonly Stack<(Page, Uri)> backStack = new Stack<(Page, Uri)>();
        private Uri source;

        public Frame()
        {
            Host.Frame = this;
        }

        public event NavigatedEventHandler Navigated;

        public event NavigationFailedEventHandler NavigationFailed;

        public bool CanGoBack => backStack.Count > 0;

        // Creates the page whose class the XAML's x:Class names, and leaves the current one for the back stack.
        public bool Navigate(Uri source)
        {
            Type type = Markup.Xaml.ClassOf(source);
            if (type == null)
            {
                // NavigationFailed is raised before Navigate returns, while Silverlight reports
                // the failure only after the asynchronous navigation has run.
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs { Uri = source });
                return false;
            }
            Page page = (Page)Activator.CreateInstance(type);
            if (Content is Page current)
            {
                backStack.Push((current, this.source));
                Leave();
            }
            // Navigation is synchronous here: the page is shown, Navigated is raised and
            // OnNavigatedTo runs before Navigate returns true. In Silverlight, navigation
            // completes asynchronously after the call.
            Show(page, source);
            return true;
        }

        public void GoBack()
        {
            (Page page, Uri uri) = backStack.Pop();
            Leave();
            Show(page, uri);
        }

        internal void Leave() => ((Page)Content).OnNavigatedFrom(new NavigationEventArgs(Content, source));

        // A new instance of the current page, as after tombstoning, or the kept one.
        internal void Reload(bool tombstone) => Show(tombstone ? (Page)Activator.CreateInstance(Content.GetType()) : (Page)Content, source);

        private void Show(Page page, Uri uri)
        {
            source = uri;
            page.NavigationService = new NavigationService(this);
            Content = page;
            NavigationEventArgs args = new NavigationEventArgs(page, uri);
            Navigated?.Invoke(this, args);
            page.OnNavigatedTo(args);
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        internal virtual void OnClick() => Click?.Invoke(this, new RoutedEventArgs());
    }
}

namespace System.Windows.Shapes
{
    public class Shape : FrameworkElement
    {
        public Brush Fill { get => Get<Brush>(); set => Set(value); }
    }

    public class Rectangle : Shape
    {
    }

    public class Ellipse : Shape
    {
    }
}
