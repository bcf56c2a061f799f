/*
 * Wraps message-box display in static calls: each of the five shortcuts fixes the
 * MessageBoxWindow.MessageBoxType and forwards to Show, which builds a MessageBoxWindow and hands
 * it every argument. The callback is typed Action<MessageBoxResult> and may be left null.
 */
using System;
using System.Windows;
using HandyControl.Controls;

namespace MessageBoxDemo.Components
{
    public class MessageBoxHelper
    {
        /// <summary>
        /// The shortcuts put callback before button, unlike Show, so a caller passing only a
        /// callback keeps the OKCancel default. None of the shortcuts exposes the custom button
        /// names, so those always stay empty strings.
        /// </summary>
        public static void Info(string content, string caption, Action<MessageBoxResult> callback = null, MessageBoxWindow.ButtonType button = MessageBoxWindow.ButtonType.OKCancel) => Show(content, caption, MessageBoxWindow.MessageBoxType.Info, button, callback);

        public static void Success(string content, string caption, Action<MessageBoxResult> callback = null, MessageBoxWindow.ButtonType button = MessageBoxWindow.ButtonType.OKCancel) => Show(content, caption, MessageBoxWindow.MessageBoxType.Success, button, callback);

        public static void Warning(string content, string caption, Action<MessageBoxResult> callback = null, MessageBoxWindow.ButtonType button = MessageBoxWindow.ButtonType.OKCancel) => Show(content, caption, MessageBoxWindow.MessageBoxType.Warning, button, callback);

        public static void Error(string content, string caption, Action<MessageBoxResult> callback = null, MessageBoxWindow.ButtonType button = MessageBoxWindow.ButtonType.OKCancel) => Show(content, caption, MessageBoxWindow.MessageBoxType.Error, button, callback);

        public static void Ask(string content, string caption, Action<MessageBoxResult> callback = null, MessageBoxWindow.ButtonType button = MessageBoxWindow.ButtonType.OKCancel) => Show(content, caption, MessageBoxWindow.MessageBoxType.Ask, button, callback);

        public static void Show(string messageBoxText, string caption, 
            MessageBoxWindow.MessageBoxType type, MessageBoxWindow.ButtonType button = MessageBoxWindow.ButtonType.OKCancel, 
            Action<MessageBoxResult> callback = null, string confirmName = "", string cannelName = "")
        {
            // A new window is built on every call, so nothing in this class carries over from one
            // box to the next.
            MessageBoxWindow messageBox = new MessageBoxWindow();
            messageBox.Show(messageBoxText, caption, type, button, callback, confirmName, cannelName);
        }
    }
}
