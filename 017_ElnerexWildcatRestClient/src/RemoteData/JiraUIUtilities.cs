/*
 * Shows a modal error box with the resource title and a stop icon. When an exception is given, its
 * message is added on a second line through Resources.ErrorFormat. The box is owned by the window
 * when one is passed.
 */
using System;
using System.Windows;
using Elnerex.Wildcat.RestClient.Properties;

namespace Elnerex.Wildcat.RestClient.RemoteData
{
    internal static class JiraUIUtilities
    {
        internal static void ShowErrorMessage(Window owner, string message, Exception e = null)
        {
            string outMessage = message;
            if (e != null)
            {
                // The caller's message comes first and the formatted exception text follows after
                // a newline.
                outMessage =
                    string.Join(
                        "\n",
                        new[]
                        {
                            outMessage,
                            string.Format(
                                Resources.ErrorFormat, 
                                e.Message)
                        });
            }

            // Passing the owner keeps the box in front of that window; a null owner uses the
            // overload without one.
            if (owner != null)
            {
                MessageBox.Show(
                    owner,
                    outMessage,
                    Resources.MessageBoxTitle,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand);
            }
            else
            {
                MessageBox.Show(outMessage,
                                Resources.MessageBoxTitle,
                                MessageBoxButton.OK,
                                MessageBoxImage.Hand);
            }
        }
    }
}
