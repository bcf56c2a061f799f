// Stand-in for the HandyControl library (not served by any registry here): only the types the
// project names, as plain subclasses of the WPF controls, mapped to HandyControl's XAML namespace.
using System.Windows.Markup;

[assembly: XmlnsDefinition("https://handyorg.github.io/handycontrol", "HandyControl.Controls")]

namespace HandyControl.Controls
{
    public class Window : System.Windows.Window { }

    public class TransitioningContentControl : System.Windows.Controls.ContentControl { }

    public class ColorPicker : System.Windows.Controls.Control { }

    public class ComboBox : System.Windows.Controls.ComboBox { }

    public class TextBox : System.Windows.Controls.TextBox { }

    public class SideMenuItem : System.Windows.Controls.HeaderedItemsControl { }

    public class MessageBox : System.Windows.Window { }
}
