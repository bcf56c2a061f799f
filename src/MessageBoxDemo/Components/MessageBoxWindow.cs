using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using WelleTia;

namespace MessageBoxDemo.Components
{
    /// <summary>
    /// A small modal message window: a sign for the type, the text, OK and, for OKCancel, Cancel.
    /// The pressed button reaches the callback; closing the window counts as Cancel. Every open
    /// box closes on the MESSAGEBOXCLOSE notification.
    /// </summary>
    public class MessageBoxWindow : Window
    {
        public enum ButtonType
        {
            OK,
            OKCancel
        }

        public enum MessageBoxType
        {
            Info,
            Success,
            Warning,
            Error,
            Ask
        }

        private static readonly Dictionary<MessageBoxType, string> signs = new Dictionary<MessageBoxType, string>
        {
            { MessageBoxType.Info, "i" },
            { MessageBoxType.Success, "✔" },
            { MessageBoxType.Warning, "!" },
            { MessageBoxType.Error, "✖" },
            { MessageBoxType.Ask, "?" }
        };

        private static readonly List<MessageBoxWindow> openBoxes = new List<MessageBoxWindow>();

        static MessageBoxWindow()
        {
            // Registered once for the type by the static constructor, not once per window.
            CZNotification.Add("MESSAGEBOXCLOSE", (obj) =>
            {
                // ToArray copies the list because each Close runs the Closed handler, which
                // removes that box from openBoxes mid-loop.
                foreach (MessageBoxWindow box in openBoxes.ToArray())
                {
                    // Invoke runs the close on the window's own thread, whichever thread posts the
                    // notification.
                    box.Dispatcher.Invoke(box.Close);
                }
            });
        }

        /// <summary>
        /// Starts as Cancel so that Escape, the Cancel button and the title bar close all report
        /// Cancel. Only OK sets OK.
        /// </summary>
        private MessageBoxResult result = MessageBoxResult.Cancel;

        public void Show(string messageBoxText, string caption, MessageBoxType type, ButtonType button,
            Action<MessageBoxResult> callback, string confirmName, string cannelName)
        {
            Title = caption;
            SizeToContent = SizeToContent.WidthAndHeight;
            ResizeMode = ResizeMode.NoResize;
            WindowStartupLocation = WindowStartupLocation.CenterScreen;

            StackPanel buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            Button ok = new Button { Content = string.IsNullOrEmpty(confirmName) ? "OK" : confirmName, IsDefault = true, MinWidth = 70, Margin = new Thickness(5) };
            ok.Click += (sender, e) =>
            {
                result = MessageBoxResult.OK;
                Close();
            };
            buttons.Children.Add(ok);
            if (button == ButtonType.OKCancel)
            {
                // No Click handler is needed: IsCancel closes the modal window, and result stays
                // Cancel.
                Button cancel = new Button { Content = string.IsNullOrEmpty(cannelName) ? "Cancel" : cannelName, IsCancel = true, MinWidth = 70, Margin = new Thickness(5) };
                buttons.Children.Add(cancel);
            }

            StackPanel message = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(15) };
            message.Children.Add(new TextBlock { Text = signs[type], FontSize = 24, Margin = new Thickness(0, 0, 15, 0) });
            message.Children.Add(new TextBlock { Text = messageBoxText, TextWrapping = TextWrapping.Wrap, MaxWidth = 360, VerticalAlignment = VerticalAlignment.Center });

            StackPanel layout = new StackPanel();
            layout.Children.Add(message);
            layout.Children.Add(buttons);
            Content = layout;

            // Closed fires once for every way of closing, so the callback runs once with the final
            // result.
            Closed += (sender, e) =>
            {
                openBoxes.Remove(this);
                callback?.Invoke(result);
            };
            openBoxes.Add(this);
            // ShowDialog blocks until the window closes, so Show returns only after the callback
            // has run.
            ShowDialog();
        }
    }
}
