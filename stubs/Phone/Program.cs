// The phone: a stand-in host, not the real one. It launches Crashdown on the stand-in runtime and reads one command
// a line: show [NAME|PATH], tap NAME|PATH, wait MS, back, home [keep]; the end of input closes the app.
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

Host.Launch(() => new Crashdown.App(), "/StartPage.xaml");
for (string line; Host.Running && (line = Console.ReadLine()) != null;)
{
    string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
    string command = words.FirstOrDefault(), argument = words.ElementAtOrDefault(1);
    bool onElement = command == "show" || command == "tap";
    UIElement element = !onElement ? null : argument == null ? Host.Page : Find(argument);
    if (onElement && element == null)
        Console.WriteLine("no element " + argument);
    else if (command == "show")
        Show(element, PathOf(element));
    else if (command == "tap")
        Host.Tap(element);
    else if (command == "wait")
        Host.Wait(double.Parse(argument));
    else if (command == "back")
        Host.Back();
    else if (command == "home")
        Host.Home(argument != "keep");
}
if (Host.Running)
    Host.Close();

// A path is the child indexes from the page, dot-separated; anything else is an x:Name on the page.
static UIElement Find(string key)
{
    if (!char.IsDigit(key[0]))
        return Host.Page.FindName(key) as UIElement;
    UIElement element = Host.Page;
    foreach (string index in key.Split('.'))
        element = element?.ChildElements().ElementAtOrDefault(int.Parse(index));
    return element;
}

static string PathOf(UIElement element) => element.Parent == null || element is Page ? ""
    : (PathOf(element.Parent) + "." + element.Parent.ChildElements().ToList().IndexOf(element)).TrimStart('.');

static void Show(UIElement element, string path)
{
    if (element.Visibility == Visibility.Collapsed)
        return;
    string text = (element as TextBlock)?.Text ?? (element as ContentControl)?.Content as string;
    Brush fill = (element as Shape)?.Fill;
    Color? color = (fill as SolidColorBrush)?.Color ?? (fill as GradientBrush)?.GradientStops.LastOrDefault()?.Color;
    object left = element.ReadLocalValue(Canvas.LeftProperty), top = element.ReadLocalValue(Canvas.TopProperty);
    Console.WriteLine(string.Join(" ", new[] {
        path == "" ? "-" : path, element.GetType().Name, (element as FrameworkElement)?.Name,
        text == null ? null : "\"" + text + "\"",
        left == DependencyProperty.UnsetValue ? null : "left=" + left,
        top == DependencyProperty.UnsetValue ? null : "top=" + top,
        color == null ? null : "fill=" + color }.Where(word => !string.IsNullOrEmpty(word))));
    int index = 0;
    foreach (UIElement child in element.ChildElements().ToList())
        Show(child, (path + "." + index++).TrimStart('.'));
}
